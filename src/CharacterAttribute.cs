/*
 * Holds the tuning values for one character level, deserialized from an AIAttributes resource by
 * CharacterAttributeManager. Summary carries the integer Speed, Power and Resilience ratings.
 */
using System.Xml.Serialization;

public class CharacterAttribute
{
    public float RunSpeed;
    public float SuperRunSpeedFactor;
    public float JumpHeight;
    public float UpwardSlopeSpeedFactor;
    public float DownwardSlopeSpeedFactor;
    public float EggTravelSpeed;
    public float PortalTravelSpeed;
    public float SuperRunDuration;
    public float PunchBoxPower;
    public float ShieldEffectDuration;
    public float FreezeTimeEffectDuration;
    public float FreezeTimeSpeedReductionFactor;
    public float FattifyEffectDuration;
    public float FattifyEffectSpeedReductionFactor;

    public CharacterAttributeSummary Summary;
}
