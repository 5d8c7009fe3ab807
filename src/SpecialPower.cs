/*
 * Shows a square GUI texture button. While the button is visible, a touch, or a click in the web
 * player or editor, spawns six enlarged red copies of the weapon object stacked upward. Pressing
 * hides the button by setting its alpha to zero, and a repeating call restores full alpha every 10
 * seconds.
 */
using UnityEngine;

public class SpecialPower : MonoBehaviour {

    private GameObject weapon;
    private GameObject weapon2;

	// Use this for initialization
	void Start () {
        // Example: a screen width of 1500 gives a 200-pixel square whose inset starts at -100,
        // centering it horizontally on the texture's position.
        this.guiTexture.pixelInset = new Rect(-(Screen.width/7.5f / 2), 0, Screen.width/7.5f, Screen.width/7.5f);
        this.guiTexture.color = new Color(this.guiTexture.color.r, this.guiTexture.color.g, this.guiTexture.color.b, 1f);
        InvokeRepeating("forEvery", 0, 10);
    }
	
	// Update is called once per frame
	void Update () {

        if(this.guiTexture.color.a > 0 && Input.touchCount > 0)
        {
            
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];
                
                if (this.guiTexture.HitTest(touch.position))
                {
                    killAll();
                    break;
                }

            }
        }

		if (guiTexture.HitTest (Input.mousePosition) && Input.GetMouseButtonDown (0)) 
		{
			if(guiTexture.color.a > 0)
			{
				if(Application.isWebPlayer || Application.isEditor)
				{
					killAll();
				}
			}
				
		}
	}
	
	void forEvery()
    {
        this.guiTexture.color = new Color(this.guiTexture.color.r, this.guiTexture.color.g, this.guiTexture.color.b, 1f);
    }

    void killAll2()
    {
        
        GameObject wheel = Instantiate(weapon, new Vector3(0.9f, 2f, 0f), transform.rotation) as GameObject;
    }

    void killAll()
    {
        // i runs from 0 to 5, giving six copies at heights 0.8, 1.6 and so on up to 4.8.
        for (int i = 0; i <= 5; i++)
        {
            GameObject wheel = Instantiate(weapon, new Vector3(0.9f, 0.8f + (i * 0.8f), 0f), transform.rotation) as GameObject;
            wheel.transform.localScale *= 1.5f;
            wheel.renderer.material.SetColor("_Color", Color.red);
            wheel.tag="greenBallSpecial";
        }
        this.guiTexture.color = new Color(this.guiTexture.color.r, this.guiTexture.color.g, this.guiTexture.color.b, 0f);
    }
}
