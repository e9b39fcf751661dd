/*
 * Builds the offer-wall grid the first time it is enabled while cross-promotion data exists. It
 * removes old children, waits 0.1 s, creates one item per downloaded game, resizes the scroll
 * content and calls CrossPromotion.InitializeOfferWall to fill the items. AddNewElement appends a
 * single item and animates the view to the bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DynamicScrollView : MonoBehaviour
{
    public GameObject item;
    public GridLayoutGroup gridLayout;
    public RectTransform scrollContent;
    public ScrollRect scrollRect;
    int noOfItems;

    /// <summary>
    /// Makes the grid setup run once for each component instance, even if the object is enabled
    /// again.
    /// </summary>
    private bool offerWallSet;

    private void OnEnable()
    {
        if(!offerWallSet && CrossPromotion.hasData)
        {
            noOfItems = CrossPromotion.ListGamesOfferWall.Count;
            if (noOfItems > 0)
            {
                ClearOldElement();

                // Destroy takes effect later, not right away, so the delay lets removed children
                // go before new ones are added.
                Invoke("InitializeList", 0.1f);
            }
            offerWallSet = true;
        }


    }
    private void SetOfferWall()
    {
        CrossPromotion.Instance.InitializeOfferWall(GameObject.Find("Canvas").transform);
    }

    private void ClearOldElement()
    {
        int no = gridLayout.transform.childCount;
        // If there are at least as many games as children, every child is destroyed. Otherwise
        // only children whose link matches a downloaded game are removed.
        if (noOfItems >= no)
        {
            // The loop can go by index because destroyed children stay in the hierarchy until the
            // frame ends.
            for (int i = 0; i < gridLayout.transform.childCount; i++)
            {
                Destroy(gridLayout.transform.GetChild(i).gameObject);

            }
        }
        else
        {
            for (int i = 0; i < gridLayout.transform.childCount; i++)
            {
                bool flag= false;
                for(int j=0;j< noOfItems; j++)
                {
                    // Compares the part of each link after its first '?', so every link must
                    // contain a '?'.
                    if(CrossPromotion.ListGamesOfferWall[j].appLink.Split('?')[1].Contains(gridLayout.transform.GetChild(i).gameObject.GetComponent<OfferWallLink>().appLink.Split('?')[1]))
                    {
                        flag = true;
                        break;
                    }

                }
                if(flag)
                {
                    Destroy(gridLayout.transform.GetChild(i).gameObject);
                    no--;

                }

            }

        }

        SetContentHeight();

    }

    public void SetContentHeight()
    {
        // For 4 children, a cell height of 200 and spacing of 20, the height is 800 + 60 + 50 =
        // 910. With no children it comes to 30.
        float height = (gridLayout.transform.childCount * (gridLayout.cellSize.y)) + ((gridLayout.transform.childCount - 1) * gridLayout.spacing.y) + 50;

        scrollContent.sizeDelta = new Vector2(gridLayout.gameObject.GetComponent<RectTransform>().sizeDelta.x, height);
    }
    private void InitializeList()
    {
        if (CrossPromotion.hasData && CrossPromotion.internetOn)
        {
            for (int i = 0; i < noOfItems; i++)
            {
                // Each new item is moved to the first position. After the loop, TabButtonN is
                // child 0 and receives list entry 0.
                InitializeNewItem("TabButton" + (i + 1));
            }
        }
        
        SetContentHeight();
        // The items must exist before this call, because InitializeOfferWall fills them by child
        // index.
        SetOfferWall();

    }

    private void InitializeNewItem(string name)
    {
        GameObject _tempItem = Instantiate(item);
        _tempItem.name = name;
        _tempItem.transform.SetParent(gridLayout.transform);
        _tempItem.transform.localScale = new Vector3(1, 1, 1);
        _tempItem.SetActive(true);
        _tempItem.transform.SetAsFirstSibling();
    }
    
    private IEnumerator MoveTowardsTarget(float time, float from, float target)
    {
        // With a time of 0.2, t grows by 5 per second. Lerp clamps t, so the final frame lands
        // exactly on the target.
        float _rate = 1.0f / time;
        float _t = 0.0f;

        while (_t < 1.0f)
        {
            _t += _rate * Time.deltaTime;
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(from, target, _t);
            yield return 0;
        }
    }

    public void AddNewElement()
    {
        InitializeNewItem("" + (gridLayout.transform.childCount + 1));
        SetContentHeight();
        // A normalized vertical position of 0 is the bottom of the scroll view, where the new
        // item's extra content height is added.
        StartCoroutine(MoveTowardsTarget(0.2f, scrollRect.verticalNormalizedPosition, 0.0f));
    }

    
}
