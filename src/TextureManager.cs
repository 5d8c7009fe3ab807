/*
 * Holds an Inspector list of materials and a level name, and runs in edit mode.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextureManager : MonoBehaviour
{
	public	List<Material> m_ReplacableTextureList;
	string	m_CurrentLevelName;

	// Use this for initialization
	void Start()
	{
		
	}
}
