using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After half a second the alpha follows a sine between 0 and 1, a period of about 1.57 seconds.
/// </summary>
public class textFade : MonoBehaviour
{
	private Text text;
	private float time;

	// Use this for initialization
	void Start ()
	{
		text = transform.GetComponent<Text>();
		time = 0f;
	}

	void OnEnable()
	{
		time = 0;
	}

	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		if ( time > 0.5f)
		{
			// At time 0.5 alpha is (sin 0 + 1)/2 = 0.5.
			text.color = new Color(1, 1, 1, (Mathf.Sin((time-0.5f ) * 4) + 1)*0.5f);
		}
		else
		{
			text.color = new Color(1, 1, 1, 0);
		}
	}
}
