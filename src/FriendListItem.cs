/*
 * Colors a friend row's star sprites from a flag array, leaving any sprites past the array's
 * length unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendListItem : MonoBehaviour
{
	public GameObject m_ProfilePic;
	public GameObject m_Time;
	public List<UISprite> m_StarsList;
	
	public void ShowStars(bool[] starsCount)
	{
		int count = 0;
		foreach (UISprite sprite in m_StarsList)
		{
			if (count < starsCount.Length)
				sprite.spriteName = starsCount[count] ? "Star" : "star_grey";
			++count;
		}
	}
}
