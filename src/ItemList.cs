/*
 * Runs a swipeable carousel. Items sit under parentPanel every spacing units along x (or y when
 * vertical), and the panel eases toward currentOffset, which moves one spacing per slide between
 * minOffset and a maxOffset of 0. Update pairs a mouse press with its release, and CalculateMove
 * turns a long, mostly horizontal drag into a slide. Instantiate(GameObject[]) lays out ready-made
 * objects, and EnableItems keeps only the shown one and its neighbours active. Instantiate(prefab,
 * data) instead builds up to recycleCount IListItem templates, which HorizontalSlide rotates
 * through and refills from listData when recycle is on.
 */
using UnityEngine;

public class ItemList : MonoBehaviour
{
    public GameObject parentPanel;
    public GameObject[] items;
    public float spacing;
    public bool vertical;
    public bool instantateOnStart;
    public float yOffset;
    public float xOffset;
    public bool recycle = false;

    public object[] listData;
    private float currentOffset;
    private float maxOffset;
    private float minOffset;

    /// <summary>
    /// shownItem indexes listData (or items when not recycling); shownTemplate indexes the template
    /// in items that shows it, wrapping around the array.
    /// </summary>
    private int shownItem = 0;
    private int shownTemplate = 0;

    public GameObject nextButton;
    public GameObject previousButton;

    public float scrollSpeed = 5f;
    public int swipeThreshold = 100;
    public float movementSpeed = 10;
    public int recycleCount = 3;

    private Vector2 touchDown = new Vector2();
    private Vector2 touchUp = new Vector2();

	// Use this for initialization
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {      
        if (Input.GetMouseButtonDown(0))
        {
            touchDown = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        }
        if (Input.GetMouseButtonUp(0))
        {
            touchUp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            CalculateMove();
        }
	}

    void FixedUpdate()
    {
        Vector3 targetPosition = new Vector3(currentOffset, parentPanel.transform.localPosition.y, parentPanel.transform.localPosition.z);

        if (vertical)
        {
            targetPosition = new Vector3(parentPanel.transform.localPosition.x, currentOffset, parentPanel.transform.localPosition.z);
        }

        // Inside FixedUpdate, Time.deltaTime is the fixed step, so with scrollSpeed 5 and a 0.02 s
        // step each call closes 10% of the remaining gap.
        parentPanel.transform.localPosition = Vector3.Lerp(parentPanel.transform.localPosition, targetPosition, scrollSpeed * Time.deltaTime);
    }

    public void Instantiate(GameObject itemTemplatePrefab, object[] dataItems)
    {
        Instantiate(itemTemplatePrefab, dataItems, false);
    }

    public void Instantiate(GameObject itemTemplatePrefab, object[] dataItems, bool refresh)
    {
        if (refresh)
        {
            listData = dataItems;
            // Refresh keeps the current position and only re-feeds the two templates beside the
            // shown one. The indexes wrap, so with three templates and shownTemplate 0 the left
            // template is 2 and the right is 1.
            int leftTemplate = shownTemplate - 1;
            int rightTemplate = shownTemplate + 1;

            if (leftTemplate < 0)
            {
                leftTemplate = items.Length - 1;
            }

            if (rightTemplate == items.Length)
            {
                rightTemplate = 0;
            }

            if (shownItem - 1 > -1)
            {
                ((IListItem)items[leftTemplate].GetComponent(typeof(IListItem))).SetData(listData[shownItem - 1]);
            }

            if (shownItem + 1 < listData.Length)
            {
                ((IListItem)items[rightTemplate].GetComponent(typeof(IListItem))).SetData(listData[shownItem + 1]);
            }
        }
        else
        {

            foreach (GameObject g in items)
            {
                Destroy(g);
            }

            // A new array is always empty, so the creation below runs every time. Only as many
            // templates as the smaller of recycleCount and the data length are made, e.g. 3 for 10
            // data items.
            items = new GameObject[recycleCount];
            listData = dataItems;

            if (items[0] == null)
            {
                for (int i = 0; i < recycleCount && i < dataItems.Length; i++)
                {
                    items[i] = (GameObject)Instantiate(itemTemplatePrefab);
                }
            }

            for (int i = 0; i < recycleCount && i < dataItems.Length; i++)
            {
                ((IListItem)items[i].GetComponent(typeof(IListItem))).SetData(dataItems[i]);
            }

            float currentPos = 0;

            for (int itemIndex = 0; itemIndex < items.Length && itemIndex < dataItems.Length; itemIndex++)
            {
                Debug.Log("Current Item: " + itemIndex);
                Debug.Log("Current Position: " + currentPos);

                if (items[itemIndex] == null)
                {
                    Debug.Log("ITEM NULL");
                }

                GameObject item = items[itemIndex];

                item.transform.parent = parentPanel.transform;

                Vector3 localPos = new Vector3(currentPos, yOffset, 0f);

                if (vertical)
                {
                    localPos = new Vector3(xOffset, currentPos, 0f);
                }
                item.transform.localPosition = localPos;
                item.transform.localScale = new Vector3(1, 1, 1);

                currentPos += spacing;
            }

            maxOffset = 0f;
            // Offsets run from 0 down to -(count-1)*spacing, so 10 items at spacing 400 give
            // -3600. Item n lines up with the panel origin at offset -n*spacing.
            minOffset = -(dataItems.Length - 1) * spacing;
            currentOffset = 0f;
            shownItem = 0;
            shownTemplate = 0;
        }

        if (items[shownTemplate] != null)
            ((IListItem)items[shownTemplate].GetComponent(typeof(IListItem))).IsActive();

        // Next is hidden at the last position and Previous at the first.
        if (nextButton != null)
            nextButton.SetActive(!(currentOffset == minOffset));

        if (previousButton != null)
            previousButton.SetActive(!(currentOffset == maxOffset));
    }

    public void Instantiate(GameObject[] items)
    {
        if (this.items != null)
        {
            for (int i = 0; i < this.items.Length; i++)
            {
                this.items[i].SetActive(false);
            }
        }

        this.items = items;

        float currentPos = 0;

        foreach (GameObject item in items)
        {
            item.transform.parent = parentPanel.transform;

            Vector3 localPos = new Vector3(currentPos, yOffset, 0f);

            if (vertical)
            {
                localPos = new Vector3(xOffset, currentPos, 0f);
            }
            
            item.transform.localPosition = localPos;
            item.transform.localScale = new Vector3(1, 1, 1);

            currentPos += spacing;
        }

        maxOffset = 0f;
        minOffset = -(items.Length - 1) * spacing;
        currentOffset = 0f;
        shownItem = 0;

        EnableItems();
    }

    public void ShowItem(int itemIndex)
    {
        // Slides one step at a time toward itemIndex. The 1000 cap ends the loop if a bound stops
        // the slide before shownItem reaches the target.
        for (int i = 0; shownItem != itemIndex && i < 1000; i++)
        {
            HorizontalSlide(itemIndex < shownItem);
        }
    }

    void HorizontalSlide(bool right)
    {
        // When right is true, the slide adds spacing, moving the strip right to reveal the
        // previous item. A step past either bound is ignored, and offset and indexes stay as they
        // were.
        float newOffset = currentOffset + spacing;

        if (!right)
        {
            newOffset = currentOffset - spacing;
        }
        
        if (newOffset >= minOffset && newOffset <= maxOffset)
        {
            if (nextButton != null)
                nextButton.SetActive(!(newOffset == minOffset));

            if (previousButton != null)
                previousButton.SetActive(!(newOffset == maxOffset));

            currentOffset = newOffset;

            if (right)
            {
                shownItem--;

                if (shownTemplate == 0)
                {
                    shownTemplate = items.Length - 1;
                }
                else
                {
                    shownTemplate--;
                }
            }
            else
            {
                shownItem++;

                if (shownTemplate == items.Length - 1)
                {
                    shownTemplate = 0;
                }
                else
                {
                    shownTemplate++;
                }
            }

            // The newly shown template was already placed as a neighbour on the previous slide. So
            // only the templates on either side move, to (shownItem ± 1) * spacing, and the shown
            // one receives listData[shownItem].
            if (recycle)
            {
                int leftTemplate = shownTemplate - 1;
                int rightTemplate = shownTemplate + 1;

                if (leftTemplate < 0)
                {
                    leftTemplate = items.Length - 1;
                }

                if (rightTemplate == items.Length)
                {
                    rightTemplate = 0;
                }

                Vector3 localPosLeft = new Vector3((shownItem - 1) * spacing, yOffset, 0f);
                Vector3 localPosRight = new Vector3((shownItem + 1) * spacing, yOffset, 0f);

                if (vertical)
                {
                    localPosLeft = new Vector3(xOffset, (shownItem - 1) * spacing, 0f);
                    localPosRight = new Vector3(xOffset, (shownItem + 1) * spacing, 0f);
                }

                if (items[leftTemplate] == null)
                {
                    Debug.Log("LEFT IS NULL");
                }

                if (items[leftTemplate] != null)
                    items[leftTemplate].transform.localPosition = localPosLeft;
                if (items[rightTemplate] != null)
                    items[rightTemplate].transform.localPosition = localPosRight;

                ((IListItem)items[shownTemplate].GetComponent(typeof(IListItem))).SetData(listData[shownItem]);

                ((IListItem)items[shownTemplate].GetComponent(typeof(IListItem))).IsActive();
            }
        }

        // Without recycling, items match positions one to one, so active states are reset after
        // every call, even when the slide was refused.
        if (!recycle)
            EnableItems();
    }

    public void EnableItems()
    {
        for (int i = 0; i < items.Length; i++)
        {
            // Only the shown item and its direct neighbours stay active; shownItem 4 keeps items
            // 3, 4 and 5.
            if (i == shownItem || i == shownItem - 1 || i == shownItem + 1)
            {
                items[i].SetActive(true);
            }
            else
            {
                items[i].SetActive(false);
            }
        }
    }

    public void SlideRight()
    {
        HorizontalSlide(true);
    }

    public void SlideLeft()
    {
        HorizontalSlide(false);
    }

    void CalculateMove()
    {
        // The vector is press minus release. Dragging right gives a negative x and shows the
        // previous item, while dragging left shows the next. For example, a press at x 500
        // released at 300 gives 200 > 100 and moves to the next item; drags with more vertical
        // than horizontal movement are ignored.
        Vector2 diffVector = touchDown - touchUp;

        if (Mathf.Abs(diffVector.x) > Mathf.Abs(diffVector.y) && Mathf.Abs(diffVector.x) > swipeThreshold)
        {
            if (diffVector.x < 0)
            {
                HorizontalSlide(true);
            }

            if (diffVector.x > 0)
            {
                HorizontalSlide(false);
            }
        }
    }
}
