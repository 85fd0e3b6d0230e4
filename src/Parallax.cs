/*
 * A scrolling background layer with parallax. Start gathers the child sprites into a middle
 * container centred on the layer and places clones one tile width to its left and right. Each
 * frame, Update shifts the layer against the camera's horizontal motion, scaled by parallaxSpeed.
 * When the layer drifts more than one tile width from the camera, Update moves it back next to the
 * camera.
 */
using UnityEngine;

public class Parallax : MonoBehaviour 
{
	public Camera cam;
	public float parallaxSpeed;
	private float spritesWidth;
	private float previousCamPos;
	private float lerpSmoothing = 10f;
	public float sideCutoff;
	private float camPos
	{
		get{return this.cam.transform.position.x;}
		set{camPos = value;}
	}

	// Use this for initialization
	void Start ()
	{
        cam = Singleton<MainManager>.Instance.audio.GetComponent<Camera>();
        previousCamPos = cam.transform.position.x;
		
		Bounds bounds = this.gameObject.GetChildsBounds();
	
		// This is the spacing between copies; with bounds 20 wide and sideCutoff 0.5, the copies
		// sit 19.5 apart and overlap by 0.5.
		spritesWidth = bounds.size.x - this.sideCutoff;
		
		var children = this.gameObject.GetChildren();
		
		var adjustX = transform.position.x - bounds.center.x;
		
		var middle = new GameObject("Middle Container");
		middle.transform.parent = this.transform;
		middle.transform.localPosition = Vector3.zero;
		
		children.ForEach(c => 
		                 {
			c.transform.parent = middle.transform;
			c.transform.position = new Vector3(c.transform.position.x + adjustX,c.transform.position.y,c.transform.position.z); 
		});
		
		transform.position = new Vector3(bounds.center.x, transform.position.y, transform.position.z);
		
		GameObject leftContainer = Instantiate(middle);
		leftContainer.name = "Left Container";
		leftContainer.transform.parent = this.transform;
		leftContainer.transform.position = new Vector3(middle.transform.position.x - spritesWidth, this.transform.position.y);
		leftContainer.transform.localScale = Vector3.one;
		
		GameObject rightContainer = Instantiate(middle);
		rightContainer.name = "Right Container";
		rightContainer.transform.parent = this.transform;
		rightContainer.transform.position = new Vector3(middle.transform.position.x + spritesWidth, this.transform.position.y);
		rightContainer.transform.localScale = Vector3.one;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		float posCamLeft = camPos - spritesWidth;
		float posCamRight = camPos + spritesWidth;
		// If the camera moves +1 and parallaxSpeed is 0.5, the layer moves −0.5.
		float parallax = (previousCamPos - camPos) * parallaxSpeed ;
		
		float objectNewPos = transform.position.x + parallax;
		Vector3 newPos = new Vector3 (objectNewPos, this.transform.position.y, this.transform.position.z);
		this.transform.position = newPos;
		
		// With camPos 100 and width 20, a layer at 79 is 1 past posCamLeft 80, so it moves to 99.
		if (transform.position.x < posCamLeft) 
		{
			float diffX = posCamLeft - transform.position.x;
			this.transform.position =  new Vector3 (camPos - diffX, transform.position.y, transform.position.z);
		}
		
		else if (transform.position.x > posCamRight)
		{
			float diffX = transform.position.x - posCamRight;
			this.transform.position = new Vector3 (camPos + diffX, transform.position.y, transform.position.z);
		}
		
		// This value is stored after the move, so the next frame's shift uses only the camera's
		// motion during that frame.
		previousCamPos = cam.transform.position.x;
		
	}
}
