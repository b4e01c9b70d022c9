/*
 * Pairs a file action with a plan file name. Both are set by the constructor and can be changed
 * later.
 */
namespace ServerViewModelLib
{
	public class PlanFileAction
	{
		#region constructor

		public PlanFileAction(ActionEnum fileAction, string planFileName)
		{
			FileAction = fileAction;
			PlanFileName = planFileName;
		}

		#endregion

		#region properties

		public ActionEnum FileAction { get; set; }

		public string PlanFileName { get; set; }

		#endregion
	}
}
