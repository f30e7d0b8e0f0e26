// The start: loads the scene, then reads one command a line from standard input (click, type,
// press, act, wait, show, quit; see README.md) until quit or the end of input.
Host host = Host.Start();
string line;
while ((line = System.Console.ReadLine()) != null && host.Do(line))
{
}
