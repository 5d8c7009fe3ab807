/*
 * Data-only marker for a spawn slot, holding an occupancy flag and a starting position.
 */
using UnityEngine;

public class LevelSpawnPoint : MonoBehaviour {
	
	public bool m_bIsOccupied;
	public int m_iStartingPosition;
}
