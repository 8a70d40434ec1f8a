/*
 * Messenger message that reports a workout sync outcome: a success flag plus optional watch,
 * workout and local workout IDs, which default to empty strings.
 */
using MvvmCross.Plugins.Messenger;

namespace Cynovex
{
	public class WorkoutSyncedMessage : MvxMessage
	{
		public string WorkoutLocalID;
		public string WorkoutID;
		public string WatchID;
		public bool SuccessResponse;
		public WorkoutSyncedMessage(object sender, bool successResp, string watchID = "", string workoutID = "", string workoutLocalID = "") : base(sender)
		{
            SuccessResponse = successResp;
			WatchID = watchID;
			WorkoutID = workoutID;
            WorkoutLocalID = workoutLocalID;
        }
	}
}
