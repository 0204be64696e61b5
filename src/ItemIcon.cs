/*
 * Animates the floating label above an item or car by driving Animator bools. ShowIcon resets
 * every state for one frame and then raises the requested one. HideAllIcons answers GameManager's
 * hide event unless the icon is text-only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class ItemIcon : MonoBehaviour
{
    private GameManager gameManager;
    public Animator animator;
    private string[] boolNames = new string[] {"ShowIcon", "ShowItemIcon", "ShowX"};

    public TMP_Text itemIconText;
    public Color redColor;
    /// <summary>
    /// This is read in Start, so an owner must set it right after instantiation, as TrainCar does,
    /// for it to take effect.
    /// </summary>
    public bool onlyTextIcon {get; set;} = false;
    public bool isJunctionSignIcon {get; set;} = false;

    void Start()
    {
        gameManager = GameObject.Find("Script").GetComponent<GameManager>();
        if(!onlyTextIcon)
            gameManager.hideIconEvent.AddListener(HideAllIcons);
            
    }
    public void ShowIcon(int iconType, string iconText = "", bool isRed = false, bool playBobAfter = false)
    {
        if(isRed)
            itemIconText.color = redColor;
        else
            itemIconText.color = Color.white;

        // On an inactive object the color still changes, but the text and animation do not.
        if(gameObject.activeInHierarchy)
            StartCoroutine(ShowIconIEnumerator(iconType, iconText, playBobAfter));
    }
    public IEnumerator ShowIconIEnumerator(int iconType, string iconText, bool playBobAfter)
    {
        itemIconText.text = iconText;
        animator.SetBool("ForceHide", true);
        foreach (var item in boolNames)
        {
            animator.SetBool(item, false);
        }
        animator.SetBool("Hide", true);
        // The one-frame wait lets the Animator see every bool cleared before the chosen one rises,
        // and iconType indexes boolNames, so it must be 0 to 2.
        yield return new WaitForEndOfFrame();
        animator.SetBool("ForceHide", false);
        animator.SetBool("Hide", false);
        animator.SetBool(boolNames[iconType], true);
    }

    public void HideAllIcons(bool hide, bool isJunction)
    {
        // A junction show request reaches only junction sign icons, while a hide request reaches
        // all icons.
        if(!hide && isJunction && !isJunctionSignIcon)
            return;

        if(hide)
        {
            foreach (var item in boolNames)
            {
                animator.SetBool(item, false);
            }
            animator.SetBool("Hide", true);
        }
        else
        ShowIcon(0);
    }
}
