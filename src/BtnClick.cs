/*
 * Tracks a single pointer press on 2D colliders whose parent is tagged "button", animating that
 * parent while it is held and raising the static OnBtnClick event only when the release lands on
 * the same button. Each frame it also pins named corner markers to the corners of the camera view.
 * Input is handled only while some handler is subscribed and the static bEnabled flag is set;
 * otherwise any pending press is dropped.
 */
using UnityEngine;

public class BtnClick : MonoBehaviour
{
    public static bool bEnabled = true;
    public delegate void OnBtnClickEventHandler(GameObject _button);
    public static event OnBtnClickEventHandler OnBtnClick;

    /// <summary>
    /// The button under the pointer at press time, held until release so the click can be matched
    /// against it.
    /// </summary>
    private GameObject pritisnutoDugme;
    private Animator anim;
    private GameObject LevoGore;
    private GameObject LevoDole;
    private GameObject DesnoGore;
    private GameObject DesnoDole;
    private Camera cam;

    void Start()
    {
        bEnabled = true;
        InitStartPos();
    }

    private void InitStartPos()
    {
        cam = GameObject.Find("Main Camera").GetComponent<Camera>();
        LevoGore = GameObject.Find("LevoGore");
        LevoDole = GameObject.Find("LevoDole");
        DesnoDole = GameObject.Find("DesnoDole");
    }

    private void StartPos()
    {
        if (LevoGore != null)
        {
            // Viewport (0,1) is the top-left corner, (0,0) is bottom-left and (1,0) is
            // bottom-right; a z of 10 places the marker ten units in front of the camera.
            LevoGore.transform.position = cam.ViewportToWorldPoint(new Vector3(0, 1, 10));    
        }
        if (LevoDole != null)
        {
            LevoDole.transform.position = cam.ViewportToWorldPoint(new Vector3(0, 0, 10));      
        }
        if (DesnoDole != null)
        {
            DesnoDole.transform.position = cam.ViewportToWorldPoint(new Vector3(1, 0, 10));   
        }
    }

    // Update is called once per frame
    void Update()
    {
        StartPos();

        if (OnBtnClick != null && bEnabled)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector2 position = cam.ScreenToWorldPoint(Input.mousePosition);
                Collider2D hitCollider = Physics2D.OverlapPoint(position);
                if (hitCollider != null)
                {
                    // Colliders sit on a child of the button, so the tagged parent is treated as
                    // the button itself.
                    if (hitCollider.transform.parent.tag == "button")
                    {
                        anim = hitCollider.transform.parent.gameObject.GetComponent<Animator>();
                        if (anim != null)
                        {
                            anim.SetBool("bBtnDown", true);
                        }
                        pritisnutoDugme = hitCollider.transform.parent.gameObject;
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (pritisnutoDugme != null)
                {
                    anim = pritisnutoDugme.GetComponent<Animator>();
                    if (anim != null)
                    {
                        anim.SetBool("bBtnDown", false);
                    }
                    Vector2 position = cam.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hitCollider = Physics2D.OverlapPoint(position);
                    if (hitCollider != null)
                    {
                        // Releasing after dragging off the button resets its animation but raises
                        // no click.
                        if (hitCollider.transform.parent.gameObject == pritisnutoDugme)
                        {
                            OnBtnClick(pritisnutoDugme);
                        }
                    }
                    pritisnutoDugme = null;

                }
            }
        }
        else
        {
            pritisnutoDugme = null;
        }
    }
}
