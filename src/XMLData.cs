/*
 * Builds one quiz's settings from XML, reading every value from the parent of the element passed
 * in and never from that element itself. The parent must carry a number attribute and a child
 * element for each field. A missing element makes Element return null, and the .Value access then
 * throws, while text that int.Parse or bool.Parse rejects throws FormatException. Only a version
 * above 1 reads uuid and the two minimums, so older quizzes keep the field defaults.
 */
using UnityEngine;
using System.Xml.Linq;

/// <summary>
/// A plain data class rather than a component, filled once by its constructor.
/// </summary>
public class XMLData {

    /// <summary>
    /// Read from the parent's number attribute, not from a child element.
    /// </summary>
    public int quizNum;
    /// <summary>
    /// Decides which optional elements the constructor reads.
    /// </summary>
    public int version;
    /// <summary>
    /// Stays the text null unless the version is above 1.
    /// </summary>
    public string uuid                              = "null";
    public string quizName;
    /// <summary>
    /// These defaults are used for version 1 data, where the mincorrect and minattempts elements
    /// are not read.
    /// </summary>
    public int minCorrect                           = 10;
    public int minAttempts                          = 12;

    /// <summary>
    /// Each flag is filled from the child element of the same name.
    /// </summary>
    public bool cheers;
    public bool jeers;
    public bool hints;
    public bool stealth;

    /// <summary>
    /// Solo and mute flags come in pairs: two pairs here, four in the next group, then ten for
    /// songs and ten for bands.
    /// </summary>
    public bool absolo;
    public bool abmute;
    public bool nonabsolo;
    public bool nonabmute;

    /// <summary>
    /// Read in every version, like all the flag pairs below.
    /// </summary>
    public bool core1solo;
    public bool core1mute;
    public bool core2solo;
    public bool core2mute;
    public bool delaysolo;
    public bool delaymute;
    public bool gainsolo;
    public bool gainmute;

    /// <summary>
    /// Ten song pairs, the same count as the song indexes RandWeight draws.
    /// </summary>
    public bool song1solo;
    public bool song1mute;
    public bool song2solo;
    public bool song2mute;
    public bool song3solo;
    public bool song3mute;
    public bool song4solo;
    public bool song4mute;
    public bool song5solo;
    public bool song5mute;
    public bool song6solo;
    public bool song6mute;
    public bool song7solo;
    public bool song7mute;
    public bool song8solo;
    public bool song8mute;
    public bool song9solo;
    public bool song9mute;
    public bool song10solo;
    public bool song10mute;

    /// <summary>
    /// Ten band pairs, the same count as the EQ indexes RandWeight draws.
    /// </summary>
    public bool band1solo;
    public bool band1mute;
    public bool band2solo;
    public bool band2mute;
    public bool band3solo;
    public bool band3mute;
    public bool band4solo;
    public bool band4mute;
    public bool band5solo;
    public bool band5mute;
    public bool band6solo;
    public bool band6mute;
    public bool band7solo;
    public bool band7mute;
    public bool band8solo;
    public bool band8mute;
    public bool band9solo;
    public bool band9mute;
    public bool band10solo;
    public bool band10mute;



    /// <summary>
    /// Every lookup goes through xElement.Parent, so an element with no parent throws on the first
    /// line.
    /// </summary>
    public XMLData( XElement xElement ) {

        // int.Parse accepts surrounding whitespace, so these values need no Trim.
        quizNum                     = int.Parse ( xElement.Parent.Attribute( "number" ).Value );
        version                     = int.Parse ( xElement.Parent.Element( "version" ).Value );
        // Trimmed so that indentation around the text does not end up in quizName.
        quizName                    =             xElement.Parent.Element( "name" ).Value.Trim();

        // A version of 1 or below skips these three, so those elements may be absent there. From
        // version 2 on, each one is required.
        if( version > 1 ) {
            uuid                    =             xElement.Parent.Element( "uuid" ).Value.Trim();
            minAttempts             = int.Parse ( xElement.Parent.Element( "minattempts" ).Value );
            minCorrect              = int.Parse ( xElement.Parent.Element( "mincorrect" ).Value );
        }

        // bool.Parse accepts true or false in any letter case. Anything else, such as 1 or yes,
        // throws FormatException.
        cheers                      = bool.Parse( xElement.Parent.Element( "cheers" ).Value.Trim());
        jeers                       = bool.Parse( xElement.Parent.Element( "jeers"  ).Value.Trim());
        hints                       = bool.Parse( xElement.Parent.Element( "hints"  ).Value.Trim());
        stealth                     = bool.Parse( xElement.Parent.Element( "stealth").Value.Trim());

        // Element names must match exactly, since XML names are case-sensitive.
        absolo                      = bool.Parse( xElement.Parent.Element( "absolo"   ).Value.Trim());
        abmute                      = bool.Parse( xElement.Parent.Element( "abmute"   ).Value.Trim());
        nonabsolo                   = bool.Parse( xElement.Parent.Element( "nonabsolo").Value.Trim());
        nonabmute                   = bool.Parse( xElement.Parent.Element( "nonabmute").Value.Trim());

        // These four pairs are read whatever the version.
        core1solo                   = bool.Parse( xElement.Parent.Element( "core1solo" ).Value.Trim());
        core1mute                   = bool.Parse( xElement.Parent.Element( "core1mute" ).Value.Trim());
        core2solo                   = bool.Parse( xElement.Parent.Element( "core2solo" ).Value.Trim());
        core2mute                   = bool.Parse( xElement.Parent.Element( "core2mute" ).Value.Trim());
        delaysolo                   = bool.Parse( xElement.Parent.Element( "delaysolo" ).Value.Trim());
        delaymute                   = bool.Parse( xElement.Parent.Element( "delaymute" ).Value.Trim());
        gainsolo                   = bool.Parse( xElement.Parent.Element( "gainsolo" ).Value.Trim());
        gainmute                   = bool.Parse( xElement.Parent.Element( "gainmute" ).Value.Trim());

        // Element numbering starts at 1.
        song1solo                   = bool.Parse( xElement.Parent.Element( "song1solo" ).Value.Trim());
        song1mute                   = bool.Parse( xElement.Parent.Element( "song1mute" ).Value.Trim());
        song2solo                   = bool.Parse( xElement.Parent.Element( "song2solo" ).Value.Trim());
        song2mute                   = bool.Parse( xElement.Parent.Element( "song2mute" ).Value.Trim());
        song3solo                   = bool.Parse( xElement.Parent.Element( "song3solo" ).Value.Trim());
        song3mute                   = bool.Parse( xElement.Parent.Element( "song3mute" ).Value.Trim());
        song4solo                   = bool.Parse( xElement.Parent.Element( "song4solo" ).Value.Trim());
        song4mute                   = bool.Parse( xElement.Parent.Element( "song4mute" ).Value.Trim());
        song5solo                   = bool.Parse( xElement.Parent.Element( "song5solo" ).Value.Trim());
        song5mute                   = bool.Parse( xElement.Parent.Element( "song5mute" ).Value.Trim());
        song6solo                   = bool.Parse( xElement.Parent.Element( "song6solo" ).Value.Trim());
        song6mute                   = bool.Parse( xElement.Parent.Element( "song6mute" ).Value.Trim());
        song7solo                   = bool.Parse( xElement.Parent.Element( "song7solo" ).Value.Trim());
        song7mute                   = bool.Parse( xElement.Parent.Element( "song7mute" ).Value.Trim());
        song8solo                   = bool.Parse( xElement.Parent.Element( "song8solo" ).Value.Trim());
        song8mute                   = bool.Parse( xElement.Parent.Element( "song8mute" ).Value.Trim());
        song9solo                   = bool.Parse( xElement.Parent.Element( "song9solo" ).Value.Trim());
        song9mute                   = bool.Parse( xElement.Parent.Element( "song9mute" ).Value.Trim());
        song10solo                  = bool.Parse( xElement.Parent.Element( "song10solo" ).Value.Trim());
        song10mute                  = bool.Parse( xElement.Parent.Element( "song10mute" ).Value.Trim());

        // Like the song flags, these are required in every version.
        band1solo                   = bool.Parse( xElement.Parent.Element( "band1solo" ).Value.Trim());
        band1mute                   = bool.Parse( xElement.Parent.Element( "band1mute" ).Value.Trim());
        band2solo                   = bool.Parse( xElement.Parent.Element( "band2solo" ).Value.Trim());
        band2mute                   = bool.Parse( xElement.Parent.Element( "band2mute" ).Value.Trim());
        band3solo                   = bool.Parse( xElement.Parent.Element( "band3solo" ).Value.Trim());
        band3mute                   = bool.Parse( xElement.Parent.Element( "band3mute" ).Value.Trim());
        band4solo                   = bool.Parse( xElement.Parent.Element( "band4solo" ).Value.Trim());
        band4mute                   = bool.Parse( xElement.Parent.Element( "band4mute" ).Value.Trim());
        band5solo                   = bool.Parse( xElement.Parent.Element( "band5solo" ).Value.Trim());
        band5mute                   = bool.Parse( xElement.Parent.Element( "band5mute" ).Value.Trim());
        band6solo                   = bool.Parse( xElement.Parent.Element( "band6solo" ).Value.Trim());
        band6mute                   = bool.Parse( xElement.Parent.Element( "band6mute" ).Value.Trim());
        band7solo                   = bool.Parse( xElement.Parent.Element( "band7solo" ).Value.Trim());
        band7mute                   = bool.Parse( xElement.Parent.Element( "band7mute" ).Value.Trim());
        band8solo                   = bool.Parse( xElement.Parent.Element( "band8solo" ).Value.Trim());
        band8mute                   = bool.Parse( xElement.Parent.Element( "band8mute" ).Value.Trim());
        band9solo                   = bool.Parse( xElement.Parent.Element( "band9solo" ).Value.Trim());
        band9mute                   = bool.Parse( xElement.Parent.Element( "band9mute" ).Value.Trim());
        // This is the last pair read. If any element before it is missing, the constructor stops
        // at that line and no object is made.
        band10solo                   = bool.Parse( xElement.Parent.Element( "band10solo" ).Value.Trim());
        band10mute                   = bool.Parse( xElement.Parent.Element( "band10mute" ).Value.Trim());

    }


}
