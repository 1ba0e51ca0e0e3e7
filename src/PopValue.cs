using UnityEngine;
using UnityEngine.UI;

public class PopValue : MonoBehaviour {
    [SerializeField]
    private Text txt;

    /// <summary>
    /// Lifetime in physics ticks: pop and setValue show the label for 60 ticks, while setValueScore
    /// uses 70 percent of it, which is 42 ticks.
    /// </summary>
    int maxDelay = 60;

    /// <summary>
    /// Mode 0 makes the label drift up 2 units per tick from a fixed screen point. Mode 1 pins it
    /// above a world point and can pulse its font size.
    /// </summary>
    int mode;
    int delay = 60;
    float zoomRange;
    int txtSize = 40;
    bool startZoomIn;

    float bindx, bindy;
    Vector3 opos;
    int pct;

    // Use this for initialization
    void Start () {
	
	}
	
	/// <summary>
	/// Each physics tick moves or resizes the label and counts delay down, and the object hides
	/// itself once delay reaches zero.
	/// </summary>
	void FixedUpdate () {
        //update pos
        if(delay <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            if(mode==1)
            {
                //zoom
                if(zoomRange>txtSize)
                {
                    if(startZoomIn)
                    {
                        if(txt.fontSize<zoomRange)
                        {
                            // Grows by 2 per tick until zoomRange is reached, then shrinks back to
                            // txtSize. With pct 1.5, zoomRange is 69, so the size runs 46, 48 … 70
                            // and back down to 46.
                            txt.fontSize += 2;
                        }
                        else
                        {
                            startZoomIn = false;
                        }
                    }
                    else
                    {
                        if (txt.fontSize > txtSize)
                        {
                            txt.fontSize -= 2;
                        }
                    }
                }

                // This is recomputed every tick so the label stays 40 pixels above the world point
                // even when the camera moves.
                Vector3 pos = Camera.main.WorldToScreenPoint(opos);
                transform.position = new Vector3(pos.x, pos.y+40, 0);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
            }
            
            delay--;
        }
	}
    public void pop(float x,float y)
    {
        transform.position = new Vector3(x, y+40, 0);
        mode = 0;
        delay = maxDelay;
        gameObject.SetActive(true);
        enabled = true;
    }
    public void setValue(float x,float y,int v)
    {
        mode = 0;
        // Negative values are red and all others green. Only positive values get a leading plus
        // sign.
        if(v<0)
        {
            txt.color = Color.red;
        }
        else
        {
            txt.color = Color.green;
        }


        delay = maxDelay;
        transform.position = new Vector3(x, y+ 40, 0);
       
        if (v>0)
        {
            txt.text = "+"+v;           
        }
        else
        {
            txt.text = "" + v;
        }    
        gameObject.SetActive(true);
        enabled = true;

    }

    public void setValueScore(Vector3 pos,int v,float pct,int comboscore)
    {
        // txtSize stays 46 after this call. The zoom compares against it, and pop and setValue do
        // not reset fontSize.
        txtSize = 46;

        opos = new Vector3(pos.x, pos.y, pos.z);

        zoomRange = txtSize * pct;
        this.pct = (int)pct;
        mode = 1;

        startZoomIn = true;

        delay = (int)(maxDelay * 0.7f);
        txt.fontSize = txtSize;

        if(comboscore>0)
        {
            // For example, v 120 with comboscore 30 shows "120 +30".
            txt.text = v+" +" + comboscore;
        }
        else
        {
            txt.text = "" + v;
        }

        Vector3 pos2 = Camera.main.WorldToScreenPoint(opos);

        
        transform.position = new Vector3(pos2.x, pos2.y + 40, 0);
        gameObject.SetActive(true);
        enabled = true;
    }
}
