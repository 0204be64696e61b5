/*
 * Drives one clickable world object: a timber, redwood or coal pickup, a car for sale, a log
 * sitting on a car, or a sign. Non-sign objects get a floating ItemIcon spawned above them in
 * Start. Select marks them hovered or clicked, and TrainManager calls Selected once a purchase
 * succeeds, which plays the icon text and shrinks the mesh before deactivating it. Signs only
 * rewrite their text: TileSpawner fills junction and stop signs, and cost signs fill themselves in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Splines;

public class Item : MonoBehaviour
{
    [field: SerializeField] public ItemType itemType { get; set; }
    [field: SerializeField] public TileType signTileType { get; private set; } = TileType.NONE;

    public TMP_Text signText;
    public Transform icon { get; private set; }
    public Transform iconPrefab;
    public ItemIcon iconScript { get; private set; }
    public float iconHeight;
    public Transform itemMesh;

    /// <summary>
    /// Select skips its click branch while this is set, and ClickOnItem leaves it false for coal
    /// and car items so those stay clickable.
    /// </summary>
    [field: SerializeField] public bool alreadyClicked { get; set; } = false; // You can only click it once
    [field: SerializeField] public bool alreadyHovered { get; set; } = false;

    GameManager gameManager;

    void Start()
    {
        // The four sign types get no icon, so iconScript stays null for them.
        if(itemType != ItemType.InfoSign && itemType != ItemType.TimberCostSign && 
           itemType != ItemType.RedwoodCostSign && itemType != ItemType.CarCostSign)
        {
            icon =  Instantiate(iconPrefab, transform);
            // The offset is in world space, so the icon sits iconHeight units straight above the
            // item whatever its rotation.
            icon.position += Vector3.up * iconHeight;
            iconScript = icon.GetComponent<ItemIcon>();

            iconScript.isJunctionSignIcon = itemType == ItemType.RightSign || itemType == ItemType.LeftSign;
            if(itemType == ItemType.TimberOnCarItem || itemType == ItemType.RedwoodOnCarItem)
                iconScript.ShowIcon(0);
        }

        // GameManager must be found before SetMoneySign below, because the car cost text reads
        // CAR_COST from it.
        if(itemType == ItemType.CarCostSign)
            gameManager = GameObject.Find("Script").GetComponent<GameManager>();

        SetMoneySign();
    }
    public void SpawnItem()
    {
        // For the timber/redwood on the train car model
        if(itemType == ItemType.TimberOnCarItem || itemType == ItemType.RedwoodOnCarItem)
        {
            // The log models on a car are reused each time a log is loaded, so their click and
            // hover flags are cleared here to make them selectable again.
            alreadyClicked = false;
            alreadyHovered = false;
            if(iconScript != null)
            iconScript.ShowIcon(0);
        }
    }

    void Update()
    {

    }

    public void Selected()
    {
        // Coal pickups keep their icon, and every other type hides it before any feedback plays.
        if(itemType != ItemType.CoalItem)
            iconScript.HideAllIcons(true, false);

        if(itemType == ItemType.TimberItem || itemType == ItemType.RedWoodItem)
        {
            string itemString = itemType == ItemType.TimberItem ? "Timber\n+1" : "Redwood\n+1";
            iconScript.ShowIcon(1, itemString);
            // The elastic shrink takes 0.7 s and HideObj then waits 2 s more, so the object
            // deactivates about 2.7 s after purchase.
            itemMesh.DOScale(0, 0.7f).SetEase(Ease.InElastic).OnComplete(HideObj);
        }
        else if(itemType == ItemType.CoalCarItem)
        {
            itemMesh.DOScale(0, 0.7f).SetEase(Ease.InElastic).OnComplete(HideObj);
        }
        else if(itemType == ItemType.LogCarItem)
        {
            itemMesh.DOScale(0, 0.7f).SetEase(Ease.InElastic).OnComplete(HideObj);
        }
    }

    void HideObj()
    {
        StartCoroutine(HideObjDelay());
    }
    IEnumerator HideObjDelay()
    {
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the listed tile types change the text, and any other type keeps the previous label but
    /// still updates signTileType.
    /// </summary>
    public void SetJunctionSign(TileType tileType, int skipVal)
    {
        signTileType = tileType;

        if(tileType == TileType.REDWOOD)
        {
            signText.text = "Redwood\n$$$";
        }
        else if(tileType == TileType.TIMBER)
        {
            signText.text = "Timber\n$";
        }
        else if(tileType == TileType.COAL)
        {
            signText.text = "Coal\nMine";
        }
        else if(tileType == TileType.REGULAR || tileType == TileType.NONE || tileType == TileType.END)
        {
            // skipVal comes from GameManager.GetShortcutSkips through TileSpawner, so 2 gives
            // "Shortcut" over "-2 Stops".
            signText.text = $"Shortcut\n-{skipVal} Stops";
        }
        else if(tileType == TileType.CRANE)
        {
            signText.text = "Lumber\nYard";
        }
    }
    public void SetInfoSign(int value, TileType tileType)
    {
        // NONE marks a station sign that shows only the number, and every other type prefixes the
        // stop number. A type with no label here, such as END, leaves a blank second line.
        if(tileType != TileType.NONE)
        {
            string tType = "";
            if(tileType == TileType.REDWOOD)
            {
                tType = "Redwood";
            }
            else if(tileType == TileType.TIMBER)
            {
                tType = "Timber";
            }
            else if(tileType == TileType.COAL)
            {
                tType = "Coal Mine";
            }
            else if(tileType == TileType.REGULAR)
            {
                tType = "Field";
            }
            else if(tileType == TileType.CRANE)
            {
                tType = "Lumber Yard";
            }

            signText.text = $"Stop {value}\n{tType}";
        }
        else
            signText.text = $"Station\n{value}";
    }

    public void ClickOnItem()
    {
        // Coal and car items are left unmarked so they can be picked again, and a bought car is
        // marked instead through BoughtCar.
        if(itemType != ItemType.CoalItem && itemType != ItemType.LogCarItem && itemType != ItemType.CoalCarItem)
            alreadyClicked = true;
    }
    public void BoughtCar()
    {
        alreadyClicked = true;
    }

    public void SetMoneySign()
    {
        // The 4 and 6 are the same amounts TrainCar shows when a log of that kind is sold, and
        // non-cost items leave the text untouched.
        if(itemType == ItemType.TimberCostSign)
            signText.text = $"+${4}/\nLog";
        if(itemType == ItemType.RedwoodCostSign)
            signText.text = $"+${6}/\nLog";
        if(itemType == ItemType.CarCostSign)
            signText.text = $"-${gameManager.CAR_COST}/Car\nChoose 1";
    }
}
