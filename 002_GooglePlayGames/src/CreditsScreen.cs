/*
 * Builds a scrolling credits list from a text asset and closes the screen on a touch, a click, or
 * once the list has scrolled past. Start turns off the main camera, reads the asset line by line,
 * and adds a centered Text object under Container for each non-empty line. Lines starting with '-'
 * use the title font and size, other lines the field font and size, and each line moves the next
 * one down 42 units. Update then moves Container up at speed units per second. LeaveCreditsScreen
 * turns the camera back on, posts "LeavingCredits" and destroys this object.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class CreditsScreen : MonoBehaviour
{
	
	public TextAsset CreditsTxtFile;
	private Camera MainCamera;
	public GameObject Container;

    public Font m_TitleFont;
    public Font m_FieldFont;

    public int m_TitleFontSize;
    public int m_FieldFontSize;
	
	// Use this for initialization
	void Start ()
	{
		// The camera is kept so LeaveCreditsScreen can turn it back on; if there is no main
		// camera, both steps are skipped.
		MainCamera = Camera.mainCamera;
		if(MainCamera!=null)
		{
			MainCamera.enabled = false;	
		}
		
		using (StringReader reader = new StringReader(CreditsTxtFile.text)) {
			string line;
			GameObject prev = null;
			// Negative, so a separator moves the next line down. Example: a title at y=0 puts the
			// next line at -42, and a separator after it moves that to -142.
			float creditsSpacing = -100f;
			
			while ((line = reader.ReadLine()) != null) {
				// The separator line creates no object and only adds the extra gap.
				if (line == "/--------------------------------------------------------------------------------/") {
					nextPosition= new Vector3(nextPosition.x, nextPosition.y+creditsSpacing, nextPosition.z);
				} else if (line != string.Empty) {
					// line[0] is only read here, after empty lines have been filtered out.
					if (line[0] == '-') {
					
						GameObject my_object = new GameObject();
                        Text my_text_component = my_object.AddComponent<Text>();
						my_object.name = "CreditTitle";
						my_object.transform.SetParent( Container.transform );
						my_object.transform.localScale = new Vector3(1f,1f, 1f);
						my_text_component.text = line;
                        my_text_component.font = m_TitleFont;
						my_text_component.fontSize = m_TitleFontSize;
                        my_text_component.rectTransform.sizeDelta = new Vector2(Container.GetComponent<RectTransform>().sizeDelta.x, my_text_component.rectTransform.sizeDelta.y);
                        my_text_component.alignment = TextAnchor.MiddleCenter;
						
						// The line is placed at the current position, and then the position moves
						// down for the next line.
						my_object.transform.localPosition = nextPosition;
						nextPosition= new Vector3(nextPosition.x, nextPosition.y-42f, nextPosition.z);
					} else {
					
						GameObject my_object = new GameObject();
                        Text my_text_component = my_object.AddComponent<Text>();
						my_object.name = "CreditField";
						my_object.transform.SetParent( Container.transform );
						my_object.transform.localScale = new Vector3(1f,1f, 1f);
						my_text_component.text = line;
                        my_text_component.font = m_FieldFont;
						my_text_component.fontSize = m_FieldFontSize;
                        my_text_component.rectTransform.sizeDelta = new Vector2(Container.GetComponent<RectTransform>().sizeDelta.x, my_text_component.rectTransform.sizeDelta.y);
                        my_text_component.alignment = TextAnchor.MiddleCenter;
						my_object.transform.localPosition = nextPosition;
						nextPosition= new Vector3(nextPosition.x, nextPosition.y-42f, nextPosition.z);
					}
				}
			}
		}
		
		// Scrolling starts only after every line object has been created.
		scrolling = true;
	}

    private float speed = 100.0f;

    /// <summary>
    /// The local position inside Container where the first line goes; only y changes as lines are
    /// added.
    /// </summary>
    private Vector3 nextPosition= new Vector3(0.5f, 0f, 0f);

    private bool scrolling;

    public void OnMouseDown()
    {
        LeaveCreditsScreen();
    }

	// Update is called once per frame
	void Update () {
        // Any touch or a left click closes the screen at once, before the scrolling check. A close
        // can happen even after scrolling has stopped.
        if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            LeaveCreditsScreen();
			
			return;
        }

        if (!scrolling)
        {
			return;
		}
		
		// Moves the whole container at speed units per second. At the default of 100, it rises 100
		// units each second whatever the frame rate.
		Container.transform.Translate(Vector3.up * Time.deltaTime * speed);
		
		// The last child is the last line created, so it is the last to leave the screen. This
		// needs Container to have at least one child. Example: with a screen height of 1080,
		// scrolling stops once that line's world y passes 1296.
		if( Container.transform.GetChild(Container.transform.childCount-1).transform.position.y > Screen.height*1.2f )
		{
			scrolling = false;
			LeaveCreditsScreen();
		}
	}
	
    public void LeaveCreditsScreen()
    {
        if (MainCamera != null)
        {
            MainCamera.enabled = true;	
        }
		
		// Posted before Destroy, while this object still exists.
		NotificationCenter.DefaultCenter().PostNotification(null, "LeavingCredits");
        Destroy(this.gameObject);
    }
}
