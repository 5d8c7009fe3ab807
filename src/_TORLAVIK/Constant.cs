using UnityEngine;

namespace _TORLAVIK
{
/// <summary>
/// Constants of the battle scene: power types, animation states, effect lifetimes and the storage
/// keys of the power meter.
/// </summary>
public static class Constant
{
	/// <summary>
	/// Indexed as (int)type - 1 into five-entry arrays (MeterScript, Settings), so plant is 4 and
	/// water 5; 1 to 3 are unused slots. The lower-case names go into sprite names through
	/// ToString ("icon_water", "meter_fill_plant").
	/// </summary>
	public enum PowerTypes
	{
		plant = 4,
		water = 5
	}

	public enum EnemyAniTypes
	{
		IDEAl,
		ATTACK,
		DAMAGE,
		POISON_DAMAGE,
		DYING
	}

	public enum HeroAniTypes
	{
		IDEAl,
		ATTACK,
		DAMAGE,
		HEALTH_INC,
		CHEER_UP_1,
		CHEER_UP_2,
		DEATH
	}

	/// <summary>
	/// Seconds an effect stays before FX_AutoDestruct removes it.
	/// </summary>
	public const float EnemyDamageExplosionDestroyWaitTime = 1.5f;
	public const float PoisonFumesExplosionDestroyWaitTime = 2.0f;
	public const float HealExplosionDestroyWaitTime = 2.0f;
	public const float HeroDamageExplosionDestroyWaitTime = 1.5f;

	/// <summary>
	/// LocalStorage keys of the meter charge, one per power type, indexed as (int)type - 1.
	/// </summary>
	public static readonly string[] ARR_CURRENT_METER_BAR =
	{
		"CURRENT_METER_BAR_1",
		"CURRENT_METER_BAR_2",
		"CURRENT_METER_BAR_3",
		"CURRENT_METER_BAR_PLANT",
		"CURRENT_METER_BAR_WATER"
	};
}
}
