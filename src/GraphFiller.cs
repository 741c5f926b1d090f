/*
 * Draws a graph that fills in step by step. Each physics tick while filling is on, it adds six
 * vertical line objects at increasing x positions, each running from zero up to a raised-cosine
 * curve, and shows the progress as a percentage. Start picks a fixed line size from the screen
 * aspect ratio. Filling starts from the K key, which also sets the target to 99.5, or from
 * StartTheFill. Once x reaches the target, the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;
public class GraphFiller : MonoBehaviour
{

    public bool StartFilling;
    public float StartingX;
    public float TargetX;
    public GameObject LinePrefab;
    public GameObject TextToSet;

    /// <summary>
    /// 1, 2 or 3 for aspect ratios near 9:16, 3:4 or 4:5. It stays 0 for any other screen, and then
    /// the prefab's own size is kept.
    /// </summary>
    private int Resolution;

	// Use this for initialization
	void Start ()
    {
        StartingX = 0;
        float refScreenAspectRatio = (float)Screen.width / Screen.height;
        if(Mathf.Abs(refScreenAspectRatio - 9.0f / 16.0f) < 0.01f)
        {
            Resolution = 1;
        }
        if (Mathf.Abs(refScreenAspectRatio - 0.75f) < 0.01f)
        {
            Resolution = 2;
        }

        if (Mathf.Abs(refScreenAspectRatio - 0.8f) < 0.01f)
        {
            Resolution = 3;
        }
    }
	
	void FixedUpdate ()
    {
        if(Input.GetKey(KeyCode.K))
        {
            StartFilling = true;
            TargetX = 99.5f;
        }
        if(StartFilling)
        {
            // Six steps of 0.07 advance x by 0.42 per tick, so reaching 99.5 from 0 takes about
            // 237 ticks.
            for (int i = 6; i > 0; i--)
            {
                // A vertical segment at x/100, running from 0 to the curve height plus 0.01 so the
                // line is never zero-length.
                Vector2[] Points = { new Vector2(StartingX / 100, Formula(StartingX) + 0.01f), new Vector2(StartingX / 100, 0) };
                GameObject _line = Instantiate(LinePrefab, transform, true);
                _line.GetComponent<RectTransform>().anchoredPosition = gameObject.GetComponent<RectTransform>().anchoredPosition;
                if(Resolution == 1)
                   _line.GetComponent<RectTransform>().sizeDelta= new Vector2(692f, 305.7f);
                else if(Resolution == 2)
                    _line.GetComponent<RectTransform>().sizeDelta= new Vector2(796f, 265.5f);
                else if(Resolution == 3)
                    _line.GetComponent<RectTransform>().sizeDelta= new Vector2(821f, 257.5f);
                _line.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1); _line.GetComponent<UILineRenderer>().Points = Points;
                _line.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                TextToSet.GetComponent<UnityEngine.UI.Text>().text = string.Empty + Mathf.RoundToInt(StartingX) + "%";
                if (StartingX >= TargetX)
                {
                    StartFilling = false;
                    Destroy(this);
                }
                StartingX += 0.07f;
            }
        }        
	}

    public void StartTheFill()
    {
        StartFilling = true;
    }


    public float Formula(float x)
    {
        // Equals (1 - cos(2πx/100)) / 2: x=0 gives 0, x=50 gives 1, x=100 gives 0 again.
        return ((Mathf.Sin((((x / 100) * 2) * Mathf.PI) - (Mathf.PI / 2))) + 1) / 2;
    }
}
