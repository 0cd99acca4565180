/*
 * Lazily created singleton holding two separate EventManager instances. Each is exposed through
 * its own property, one as MainEventManager and one as BattleEventManager.
 */
using UnityEngine ;

namespace TinyFrameWork
{
	public class EventDispatcher
	{
		private static EventDispatcher instance;

		private EventManager eventCommonManager = new EventManager ();

		private EventManager eventBattleManager = new EventManager ();

		public static EventDispatcher GetInstance ()
		{
			if (instance == null) {
				instance = new EventDispatcher ();
			}
			return instance;
		}

		public EventManager MainEventManager {
			get { return eventCommonManager; }
			private set {}
		}

		public EventManager BattleEventManager {
			get { return eventBattleManager; }
			private set {}
		}

	}
}
