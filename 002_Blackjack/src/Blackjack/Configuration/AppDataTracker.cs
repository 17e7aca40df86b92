using UnityEngine;
using Manifesto.GameFlow;

namespace Blackjack.Configuration
{
	/// <summary>
	/// Middleware for data tracking.
	/// </summary>
	public class AppDataTracker : MonoBehaviour
	{
		#region Singleton

		/// <summary>
		/// The Instance.
		/// </summary>
		static AppDataTracker instance;
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The Instance.</value>
		public static AppDataTracker Instance
		{
			get
			{
				if (instance == null)
					instance = ManagerObjectsController.AddManagerObject<AppDataTracker>();
				return instance;
			}
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets the last tutorial step.
		/// </summary>
		/// <value>The last tutorial step.</value>
		public int LastTutorialStep
		{
			get;
			private set;
		}

		#endregion
		#region Callbacks

		/// <summary>
		/// Handlers for new tutorial step event.
		/// </summary>
		/// <param name="step">Step.</param>
		public void OnNewTutorialStep(int step)
		{
			LastTutorialStep = step;
			if (step > 7) // skip the first 7
				TrackingManager.SendTutorialEvent("tip_show", "game", -1, step);
		}

		#endregion
	}
}
