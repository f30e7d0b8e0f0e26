/*
 * Collects the six side bars and the quiz toolbar from its own GameObject in Awake. It closes all
 * but one of them when asked. Each toolbar button calls HideAllSideBars with its own index before
 * toggling its window, so only that window, along with any targeted ones, stays open.
 */
using UnityEngine;

	public class Toolbars : MonoBehaviour
	{
		/// <summary>
		/// These properties stay null until Awake. GetComponent returns null for a missing
		/// component, so HideAllSideBars needs all seven components on the GameObject.
		/// </summary>
		public SideBar1 sideBar1 { get; private set; } = null;
		public SideBar2 sideBar2 { get; private set; } = null;
		public SideBar3 sideBar3 { get; private set; } = null;
		public SideBar4 sideBar4 { get; private set; } = null;
		public SideBar5 sideBar5 { get; private set; } = null;
		public SideBar99 sideBar99 { get; private set; } = null;
		public ToolbarQuiz sideBarQ { get; private set; } = null;
		
		private void Awake()
		{
			Debug.Log("Toolbars::Awake");
			sideBar1 = GetComponent<SideBar1>();
			sideBar2 = GetComponent<SideBar2>();
			sideBar3 = GetComponent<SideBar3>();
			sideBar4 = GetComponent<SideBar4>();
			sideBar5 = GetComponent<SideBar5>();
			sideBar99 = GetComponent<SideBar99>();
			sideBarQ = GetComponent<ToolbarQuiz>();
		}
		
		/// <summary>
		/// index names the caller's bar, which is skipped. Bars 1 to 5 also stay open while
		/// targeted. The About window and the quiz have no target, so they are closed unless they
		/// are the caller (index 99 or 0). Any other index, such as 7, closes every bar that is not
		/// targeted.
		/// </summary>
		public void HideAllSideBars(int index)
		{
			if(index != 1 && !sideBar1.GetTarget())
				sideBar1.Hide();
			if(index != 2 && !sideBar2.GetTarget())
				sideBar2.Hide();
			if(index != 3 && !sideBar3.GetTarget())
				sideBar3.Hide();
			if(index != 4 && !sideBar4.GetTarget())
				sideBar4.Hide();
			if(index != 5 && !sideBar5.GetTarget())
				sideBar5.Hide();
			if(index != 99)
				sideBar99.Hide();
			if(index != 0)
				sideBarQ.Hide();
		}
	}
