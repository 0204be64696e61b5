using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one game: the route of stops, money, coal, the clicks and hovers on items, and the end.
/// </summary>
public class GameManager : MonoBehaviour
{
    public int CAR_COST = 10;
    public UnityEvent<bool, bool> hideIconEvent;
    public bool isTrainMoving {get; private set;} = false;
    public bool startedGame {get; private set;} = false;
    public int stationsLeft {get; private set;}
    public int money {get; private set;} = 10;

    public TrainManager trainManager;
    public TileSpawner tileSpawner;
    public SoundManager soundManager;
    public TMP_Text moneyText;
    public TMP_Text endText;
    public int startingCoal = 4;
    public int shortcutSkips = 2;
    /// <summary>
    /// The stops after the start tile, END last.
    /// </summary>
    public TileType[] route;

    // The route index after the last tile spawned.
    int next = 0;
    bool gameOver = false;

    void Start()
    {
        StartCoroutine(SetupGame());
    }

    IEnumerator SetupGame()
    {
        // TrainManager fills its cars in Start, so the game waits for the next frame.
        yield return null;
        trainManager.SpawnStartingCoal(startingCoal);
        stationsLeft = route.Length;
        SpawnNext(DirectionType.Center);
        startedGame = true;
        AddMoney(0);
        ShowTutorial(true);
    }

    void Update()
    {
        if(isTrainMoving && !trainManager.trains.Any(train => train.moving))
            Arrive();
    }

    /// <summary>
    /// Stops left at the tile being spawned.
    /// </summary>
    public int GetTilesLeft()
    {
        return Mathf.Max(route.Length - next, 0);
    }

    /// <summary>
    /// Never so many that the shortcut would pass the end.
    /// </summary>
    public int GetShortcutSkips()
    {
        return Mathf.Min(shortcutSkips, route.Length - 1 - next);
    }

    void SpawnNext(DirectionType direction)
    {
        TileType tileType = next < route.Length ? route[next] : TileType.REGULAR;
        next++;
        TileType[] signTileTypes = null;
        if(tileType == TileType.JUNCTION)
            signTileTypes = new TileType[] {route[next], route[next + GetShortcutSkips()]};
        tileSpawner.SpawnTile(direction, tileType, TileType.NONE, signTileTypes);
    }

    public void NextStop()
    {
        // At a junction the signs choose the way on.
        if(isTrainMoving || gameOver || tileSpawner.GetCurrentTileType() == TileType.JUNCTION || !Depart())
            return;

        if(tileSpawner.nextTile.tileType == TileType.JUNCTION)
            tileSpawner.SpawnTile(DirectionType.Center, TileType.JUNCTION, TileType.NONE);
        else
            SpawnNext(DirectionType.Center);
        stationsLeft--;
    }

    bool ChooseBranch(Item sign)
    {
        if(isTrainMoving || gameOver || tileSpawner.GetCurrentTileType() != TileType.JUNCTION || !Depart())
            return false;

        DirectionType direction = sign.itemType == ItemType.LeftSign ? DirectionType.Left : DirectionType.Right;
        int skips = direction == DirectionType.Right ? GetShortcutSkips() : 0;
        next += skips + 1;
        stationsLeft -= skips + 1;
        tileSpawner.SpawnTile(direction, sign.signTileType, TileType.NONE);
        // The next stop is spawned ahead of the branch at once, and this call does not move the train.
        SpawnNext(DirectionType.Center);
        return true;
    }

    /// <summary>
    /// Each departure burns one coal, and with none the game is lost.
    /// </summary>
    bool Depart()
    {
        if(trainManager.CountCoal() == 0)
        {
            EndGame("Out of coal!\nGame over");
            return false;
        }

        trainManager.BurnCoal(1);
        ShowTutorial(false);
        isTrainMoving = true;
        trainManager.TrainMovingListener(true);
        hideIconEvent.Invoke(true, false);
        soundManager.Play("Train");
        return true;
    }

    void Arrive()
    {
        Tile tile = tileSpawner.currTile;
        isTrainMoving = false;
        trainManager.TrainMovingListener(false);
        soundManager.Stop("Train");
        hideIconEvent.Invoke(false, tile.isJunction);
        ShowTutorial(true);

        if(tile.tileType == TileType.CRANE)
        {
            AddMoney(trainManager.SellLogs(4, 6));
            soundManager.Play("Coin");
        }
        else if(tile.tileType == TileType.END)
            EndGame($"You made it!\n${money}");
    }

    void EndGame(string text)
    {
        gameOver = true;
        Save.showTutorial = false;
        endText.text = text;
        endText.gameObject.SetActive(true);
    }

    void ShowTutorial(bool show)
    {
        GameObject tutorialText = tileSpawner.currTile.tutorialText;
        if(tutorialText != null)
            tutorialText.SetActive(show && Save.showTutorial);
    }

    void AddMoney(int amount)
    {
        money += amount;
        moneyText.text = "$" + money;
    }

    public void ItemClicked(Item item)
    {
        bool done = false;
        if(item.itemType == ItemType.TimberItem || item.itemType == ItemType.RedWoodItem || item.itemType == ItemType.CoalItem)
        {
            done = trainManager.BuyItem(item);
            if(done)
                soundManager.Play("Pickup");
        }
        else if(item.itemType == ItemType.LogCarItem || item.itemType == ItemType.CoalCarItem)
        {
            done = CanBuyCar();
            if(done)
                BuyCar(item);
        }
        else if(item.itemType == ItemType.TimberOnCarItem || item.itemType == ItemType.RedwoodOnCarItem)
        {
            // A log is thrown off to make room.
            trainManager.RemoveLog(item.GetComponentInParent<TrainCar>());
            done = true;
        }
        else if(item.itemType == ItemType.LeftSign || item.itemType == ItemType.RightSign)
            done = ChooseBranch(item);

        if(!done)
            item.alreadyClicked = false;
    }

    bool CanBuyCar()
    {
        return money >= CAR_COST && !tileSpawner.HasCarBeenBought() && !trainManager.AllCarsBought();
    }

    void BuyCar(Item item)
    {
        AddMoney(-CAR_COST);
        trainManager.BuyCar(item);
        tileSpawner.TrainCarBought();
        // Only one car can be bought at a station.
        foreach (var other in tileSpawner.currTile.itemList)
        {
            if(other.itemType == ItemType.LogCarItem || other.itemType == ItemType.CoalCarItem)
                other.BoughtCar();
        }
        soundManager.Play("Coin");
    }

    /// <summary>
    /// A log with no empty log car, coal with no room, or a car that can't be bought.
    /// </summary>
    bool Refused(Item item)
    {
        if(item.itemType == ItemType.LogCarItem || item.itemType == ItemType.CoalCarItem)
            return !CanBuyCar();

        bool coal = item.itemType == ItemType.CoalItem;
        if(!coal && item.itemType != ItemType.TimberItem && item.itemType != ItemType.RedWoodItem)
            return false;

        foreach (var train in trainManager.trains)
        {
            TrainCar car = train.GetComponent<TrainCar>();
            if(car.exists && (coal ? car.carType == CarType.CoalCar && car.CanAddCoal() : car.carType == CarType.LogCar && !car.log))
                return false;
        }
        return true;
    }

    public void ItemHovered(Item item)
    {
        if(Refused(item))
            item.iconScript.ShowIcon(2);
    }

    public void ItemUnhovered(Item item)
    {
        if(Refused(item))
            item.iconScript.ShowIcon(0);
    }

    public void Restart()
    {
        SceneManager.LoadScene(0);
    }

    public void SnowHit()
    {
        trainManager.BurnCoal(1);
        soundManager.Play("Crash");
    }

    public void RockslideHit(TrainCar trainCar)
    {
        trainManager.RemoveLog(trainCar);
        soundManager.Play("Crash");
    }
}
