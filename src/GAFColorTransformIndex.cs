using UnityEngine;

public enum GAFColorTransformIndex
{
	GAFCTI_R = 0,    // R-factor of multiplication
	GAFCTI_G,        // G-factor of multiplication
	GAFCTI_B,        // B-factor of multiplication
	GAFCTI_A,        // A-factor of multiplication 
	/// <summary>
	/// COUNT is 4, one past GAFCTI_A, the number of factors.
	/// </summary>
	COUNT
};
