/*
 * Combines several obstacle groups into one by forwarding each callback to every group in Value,
 * so one obstacle can mix behaviours. If no groups are passed, every callback does nothing.
 */
namespace DORLAVIA
{
	public class ObstacleGroupComponent : IObstacleGroup
	{
		/// <summary>
		/// Calls run in array order, so an earlier group's effects, such as disabling the obstacle,
		/// have already happened when a later group runs.
		/// </summary>
		public IObstacleGroup[] Value;

		public ObstacleGroupComponent(params IObstacleGroup[] value)
		{
			Value = value;
		}

		public void DisableObstacle(int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
			{
				Value[i].DisableObstacle(obsObjID);
			}
		}

		public void OnExploseHit(int ballObjID, int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
			{
				Value[i].OnExploseHit(ballObjID, obsObjID);
			}
		}

		public void OnLaserHit(int ballObjID, int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
			{
				Value[i].OnLaserHit(ballObjID, obsObjID);
			}
		}

		public void OnNewObstacle(int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
			{
				Value[i].OnNewObstacle(obsObjID);
			}
		}

		public void OnObstacleHit(int ballObjID, int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
			{
				Value[i].OnObstacleHit(ballObjID, obsObjID);
			}
		}

		public void OnLightningHit(int obsObjID)
		{
			for (int i = 0; i < Value.Length; i++)
			{
				Value[i].OnLightningHit(obsObjID);
			}
		}
	}
}
