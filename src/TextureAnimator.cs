/*
 * Each frame turns the local positions of the rig's CTRL_Eyes and CTRL_Mouth controls into texture
 * offsets on the Eyes and Mouth materials.
 */
using UnityEngine;

public class TextureAnimator : MonoBehaviour
{
    public float scaleFactor = 2;
    public float fileScale = 0.1f;

    // Use this for initialization
    void Start()
    {
		
	}
	
	void Update()
    {
        float x;
        float y;

        // Absolute position divided by fileScale and scaleFactor: 0.05 with the defaults gives an
        // offset of 0.25.
        x = Mathf.Abs(transform.Find("Rig").Find("CTRL_Eyes").localPosition.x) / fileScale / scaleFactor;
        y = Mathf.Abs(transform.Find("Rig").Find("CTRL_Eyes").localPosition.y) / fileScale / scaleFactor;

        transform.Find("Model").Find("Eyes").GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));


        x = Mathf.Abs(transform.Find("Rig").Find("CTRL_Mouth").localPosition.x) / fileScale / scaleFactor;
        y = Mathf.Abs(transform.Find("Rig").Find("CTRL_Mouth").localPosition.y) / fileScale / scaleFactor;

        transform.Find("Model").Find("Mouth").GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(x, y));
    }
}
