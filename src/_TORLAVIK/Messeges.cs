using UnityEngine;

namespace _TORLAVIK
{
	/// <summary>
	/// Same name as the global Messeges class; code inside _TORLAVIK gets this one when the name is
	/// unqualified.
	/// </summary>
	public static class Messeges
	{
		public const string RESET_TOUCH_FLAG = "RESET_TOUCH_FLAG"; //!< When the animaitons are complete.
		public const string MOVE_TILE_OUT_OF_BOUND = "MOVE_TILE_OUT_OF_BOUND"; //!< when target is acquired, touch_obj is based on OBJ_ATTACH_TO_FINGER.
		public const string OBJ_ATTACH_TO_FINGER = "OBJ_ATTACH_TO_FINGER"; //!< when the object is attached to the finger, for some visual update etc.
		public const string HEALTH_INC_BUTTON_TAPPED = "HEALTH_INC_BUTTON_TAPPED";
		public const string POISON_ATTACK_BUTTON_TAPPED = "POISON_ATTACK_BUTTON_TAPPED";
		public const string HIDE_TILE_GRID = "HIDE_TILE_GRID";
		public const string SHOW_TILE_GRID = "SHOW_TILE_GRID";
		public const string GAME_OVER = "GAME_OVER";
		/// <summary>
		/// These four GAF values equal the global class's, so both produce the same strings.
		/// </summary>
		public const string GAF_CLOSE_BUTTON_TAPPED = "GAF_CLOSE_BUTTON_TAPPED";
		public const string GAF_RETRY_BUTTON_TAPPED = "GAF_RETRY_BUTTON_TAPPED";
		public const string GAF_INSTALL_BUTTON_TAPPED = "GAF_INSTALL_BUTTON_TAPPED";
		public const string GAF_NEXT_BUTTON_TAPPED = "GAF_NEXT_BUTTON_TAPPED";
		public const string RESTART_GAME = "RESTART_GAME";
		public const string TOUCH_ENABLE = "TOUCH_ENABLE";
	}
}
