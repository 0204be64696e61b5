using UnityEngine;
using UnityEngine.Events;

public class Select : MonoBehaviour
{
    RaycastHit hitInfo;
    Item prevItemHover = null;

    public UnityEvent<Item> itemClickEvent;
    public UnityEvent<Item> itemHoverEvent;
    public UnityEvent<Item> itemUnhoverEvent;

    public GameManager gameManagerScript;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Hover and click are ignored while the train moves, and the hover state is left as it is.
        if(!gameManagerScript.isTrainMoving)
        {
            Item itemScript = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo) ? hitInfo.transform.GetComponentInParent<Item>() : null;
            if(itemScript == null)
            {
                if(prevItemHover != null)
                {
                    prevItemHover.alreadyHovered = false;
                    itemUnhoverEvent.Invoke(prevItemHover);
                    prevItemHover = null;
                }

                return;
            }

            // When the pointer moves straight from one item to another, the old item is unhovered
            // first.
            if(itemScript != prevItemHover && prevItemHover != null)
            {
                prevItemHover.alreadyHovered = false;
                itemUnhoverEvent.Invoke(prevItemHover);
                prevItemHover = null;
            }


            if(Input.GetMouseButtonDown(0) && !itemScript.alreadyClicked)
            {
                itemScript.ClickOnItem();
                itemClickEvent.Invoke(itemScript);
                // After a click that uses the item up there is no hover to clear later, so the stored
                // hover is reset.
                prevItemHover = itemScript.alreadyClicked ? null : itemScript;
            }
            else if(!itemScript.alreadyHovered)
            {
                itemScript.alreadyHovered = true;
                itemHoverEvent.Invoke(itemScript);
                prevItemHover = itemScript;
            }
        }
    }
}
