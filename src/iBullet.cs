/*
 * Bullet contract that mirrors Unity's Start, OnTriggerEnter and Update, with Start taking the
 * owning GameObject.
 */
using UnityEngine;

public interface iBullet {

	void Start(GameObject go);
	void OnTriggerEnter(Collider incoming);
	void Update();
	

}
