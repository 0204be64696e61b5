/*
 * xUnit facts that drive the game through Program.Command strings ("go", "click", "hover",
 * "restart") and then check the GameManager that Program.game exposes: car contents, coal, money,
 * sign and end texts, and tile positions. Each test first calls the local Start, which sets
 * Scene.route and then calls Program.Start, so the route is in place before the scene is built.
 * Small helpers get a train car by index, find an item by object name, and work out where the
 * front car should stop.
 */
using UnityEngine;
using Xunit;

// Plays the start's scene with its typed commands and reads what a player sees. The engine state is
// static, so the tests stay in this one class and run one at a time.
public class GameTests
{
    static readonly TileType[] fullRoute = Scene.route;
    static GameManager game => Program.game;

    static void Start(params TileType[] route)
    {
        Scene.route = route.Length > 0 ? route : fullRoute;
        Program.Start();
    }

    static void Command(string line) => Program.Command(line);
    static TrainCar Car(int index) => game.trainManager.trains[index].GetComponent<TrainCar>();
    static Item Item(string name) => Program.Find(name).GetComponent<Item>();
    /// <summary>
    /// The front car's expected stand is 2 units toward negative z from the current tile's
    /// nextStop, so a stop at (0, 0, 30) expects (0, 0, 28).
    /// </summary>
    static Vector3 FrontCarStop => game.tileSpawner.currTile.nextStop.position + Vector3.back * 2;

    [Fact]
    public void LogsAndCoalAreLoadedWhileThereIsRoom()
    {
        Start();
        Command("go");
        Item timber = Item("Timber");
        Command("click Timber");
        // A loaded log sets the car's flag and also shows its timber model; the icon text reports
        // the gain as +1.
        Assert.True(Car(0).log && Car(0).timberModel.gameObject.activeSelf);
        Assert.Equal("Timber\n+1", timber.iconScript.itemIconText.text);

        Item second = Item("Timber");
        Command("click Timber");
        // Car 0 already holds a log, so the second Timber stays in the scene and is not marked as
        // clicked.
        Assert.True(second.gameObject.activeSelf && !second.alreadyClicked);

        Command("go");
        for (int i = 0; i < 4; i++)
            Command("click Coal");
        Assert.Equal(4, Car(1).coal);
    }

    [Fact]
    public void ALogOnACarIsThrownOff()
    {
        Start();
        Command("go");
        Command("click Timber");
        Command("click Timber On Car");
        Assert.False(Car(0).log || Car(0).timberModel.gameObject.activeSelf);
    }

    [Fact]
    public void EachDepartureBurnsACoalUntilTheGameIsLost()
    {
        Start(TileType.TIMBER, TileType.REGULAR, TileType.REGULAR, TileType.REGULAR, TileType.REGULAR, TileType.END);
        Assert.Equal("Stop 5\nTimber", game.tileSpawner.nextTile.itemList[0].signText.text);
        // Each departure burns one coal. After stop 1 there are 3 coal and the sign reads "Stop
        // 4\nField"; after stop 4 there are 0 and it reads "Stop 1\nField". The fifth go therefore
        // ends the game.
        for (int stop = 1; stop <= 4; stop++)
        {
            Command("go");
            Assert.Equal(4 - stop, game.trainManager.CountCoal());
            Assert.Equal(FrontCarStop, game.trainManager.trains[0].transform.position);
            Assert.Equal($"Stop {5 - stop}\nField", game.tileSpawner.nextTile.itemList[0].signText.text);
        }
        Command("go");
        Assert.Equal("Out of coal!\nGame over", game.endText.text);
        Assert.True(game.endText.gameObject.activeSelf);
    }

    [Fact]
    public void LogsAreSoldAtTheLumberYardAt4And6()
    {
        Start(TileType.TIMBER, TileType.CRANE, TileType.REDWOOD, TileType.CRANE);
        Command("go");
        Command("click Timber");
        Command("go");
        Assert.Equal(14, game.money);
        Command("go");
        Command("click Redwood");
        Command("go");
        // The rise from 14 to 20 is the 6 paid for Redwood, and the car is emptied by the sale.
        Assert.Equal(20, game.money);
        Assert.False(Car(0).log);
    }

    [Fact]
    public void OneCarIsBoughtAtAStationWithTheMoneyForIt()
    {
        Start(TileType.NONE, TileType.END);
        Command("click Coal Car");
        Assert.True(Car(2).exists && Car(2).carType == CarType.CoalCar);
        // Buying the coal car spends all the money, so the log car clicked next is not added.
        Assert.Equal(0, game.money);
        Command("click Log Car");
        Assert.False(Car(3).exists);

        Command("go");
        Command("click Log Car");
        Assert.False(Car(3).exists);
        // The refused purchase leaves the item clickable again.
        Assert.False(Item("Log Car").alreadyClicked);
    }

    [Fact]
    public void AJunctionLeadsToTheBranchThatItsSignNames()
    {
        foreach (bool right in new[] {false, true})
        {
            Start(TileType.JUNCTION, TileType.TIMBER, TileType.CRANE, TileType.REGULAR, TileType.END);
            Command("go");
            Tile junction = game.tileSpawner.currTile;
            Assert.Equal("Timber\n$", junction.itemList[0].signText.text);
            Assert.Equal("Shortcut\n-2 Stops", junction.itemList[1].signText.text);
            Command("go");
            Assert.Equal(3, game.trainManager.CountCoal());

            Command(right ? "click Right Sign" : "click Left Sign");
            Assert.Equal(right ? TileType.REGULAR : TileType.TIMBER, game.tileSpawner.GetCurrentTileType());
            // The left branch keeps 3 stations. The shortcut's "-2 Stops" leaves 1, and its tile
            // sits 16 to the side of the junction and 25 ahead of it.
            Assert.Equal(right ? 1 : 3, game.stationsLeft);
            Assert.Equal(junction.transform.position + new Vector3(right ? 16 : -16, 0, 25), game.tileSpawner.currTile.transform.position);
            Assert.Equal(FrontCarStop, game.trainManager.trains[0].transform.position);
        }
    }

    [Fact]
    public void ARockKnocksTheLogOffAndSnowCostsACoal()
    {
        Start(TileType.TIMBER, TileType.COAL, TileType.REDWOOD, TileType.END);
        Command("go");
        Command("click Timber");
        Command("go");
        // Two departures leave 1 coal here, against 2 after two plain departures in the departure
        // test.
        Assert.Equal(1, game.trainManager.CountCoal());
        Command("go");
        Assert.False(Car(0).log);
        Assert.Equal("Timber\n-1", Car(0).iconScript.itemIconText.text);
    }

    [Fact]
    public void ARefusedItemShowsTheXWhileHovered()
    {
        Start();
        Command("go");
        Command("click Timber");
        Animator icon = Item("Timber").iconScript.animator;
        Command("hover Timber");
        // Hovering the refused Timber turns ShowX on; hovering another object turns it off and
        // shows the icon instead.
        Assert.True(icon.GetBool("ShowX"));
        Command("hover Info Sign");
        Assert.True(icon.GetBool("ShowIcon") && !icon.GetBool("ShowX"));
    }

    [Fact]
    public void ReachingTheEndWinsAndARestartHasNoTutorial()
    {
        // The flag is set before Start so that the first scene shows the tutorial, and the restart
        // must not show it again.
        Save.showTutorial = true;
        Start(TileType.END);
        Assert.True(game.tileSpawner.currTile.tutorialText.activeSelf);
        Command("go");
        Assert.Equal("You made it!\n$10", game.endText.text);
        Command("restart");
        Assert.False(game.endText.gameObject.activeSelf);
        Assert.False(game.tileSpawner.currTile.tutorialText.activeSelf);
    }

    [Fact]
    public void CoalIsSpawnedFourACarAndBurnedFromTheRearCarForward()
    {
        Start();
        Command("click Coal Car");
        game.trainManager.SpawnStartingCoal(6);
        // Six coal fill car 1 to 4 and put 2 on car 2. Burning 3 takes car 2's 2 first and then 1
        // from car 1, which gives (3, 0).
        Assert.Equal((4, 2), (Car(1).coal, Car(2).coal));
        game.trainManager.BurnCoal(3);
        Assert.Equal((3, 0), (Car(1).coal, Car(2).coal));
    }

    [Fact]
    public void TheNextTileIsPlacedEndToEndPastItsFiller()
    {
        Start();
        TileSpawner spawner = game.tileSpawner;
        Assert.Equal(spawner.currTile.transform.position + Vector3.forward * 20, spawner.nextTile.transform.position);
        spawner.SpawnTile(DirectionType.Center, TileType.JUNCTION, TileType.REGULAR, new[] {TileType.TIMBER, TileType.END});
        Vector3 current = spawner.currTile.transform.position;
        // After a junction the filler takes the spot 20 ahead, and the next tile moves to 45,
        // which is 25 beyond the filler.
        Assert.Equal(current + Vector3.forward * 45, spawner.nextTile.transform.position);
        Assert.Equal(current + Vector3.forward * 20, spawner.nextFillerTile.transform.position);
    }
}
