/*
 * Keeps a sliding window of previous, current and next track tiles plus filler tiles,
 * instantiating them from the tiles templates and placing each ahead of the current tile.
 * SpawnTile advances the window and raises tileSpawnedEvent, which TrainManager answers by moving
 * the cars. A junction pauses the window so a branch tile can be spawned off it before the train
 * moves on. The current tile also holds the trainCarBought flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Splines;
using UnityEngine.UIElements;

public class TileSpawner : MonoBehaviour
{
    [field: SerializeField] public Tile prevTile {get; private set;}
    [field: SerializeField] public Tile currTile {get; private set;}
    [field: SerializeField] public Tile nextTile {get; private set;}

    [SerializeField]
    public Tile fillerTile;
    [SerializeField]
    public Tile nextFillerTile;
    
    public Tile[] tiles;

    public GameManager gameManager;

    public UnityEvent<Tile, Tile, DirectionType> tileSpawnedEvent;

    private Tile oldTile;

    // Start is called before the first frame update
    void Start()
    {
    }

    public TileType GetCurrentTileType()
    {
        return currTile.tileType;
    }

    public void SpawnTile(DirectionType direction, TileType tileType, TileType fillerTileType, TileType[] signTileTypes = null)
    {
        // current -> the tile at which the train is at now
        // next -> the tile for the train to spawn next

        bool canCallMoveEvent = true;
        bool spawnExtraTile = false;
        // The oldest tile and the filler already behind the train are destroyed on each call
        // before the window shifts.
        if(oldTile != null) Destroy(oldTile.gameObject); // Get rid of extra tile
        if(fillerTile != null) Destroy(fillerTile.gameObject);

        // Here the train sits on a junction with no branch spawned yet, so the tile spawned below
        // is placed off the junction and then shifted in as current.
        if(currTile.tileType == TileType.JUNCTION && nextTile == null)
        {
            // YOU'RE ON A JUNCTION DON'T UPDATE YOUR POSITION SO A FILLER TILE WILL SPAWN
            spawnExtraTile = true;
        }
        else if(prevTile != null && prevTile.tileType == TileType.JUNCTION && nextTile == null)
        {
            // YOU'VE JUST SPAWNED A FILLER TILE AND YOU'RE CURRENTLY ON A NULL LOCATION DON'T UPDATE
            canCallMoveEvent = false;
        }
        else
        {
            // Before the game starts the window does not shift, so setup calls only spawn a new
            // nextTile.
            if(gameManager.startedGame)
            {
                oldTile = prevTile;
                prevTile = currTile;
                currTile = nextTile;
                fillerTile = nextFillerTile;
            }

            // On arriving at a junction no tile is spawned, the event still fires, and the next
            // call spawns the branch.
            if(currTile.tileType == TileType.JUNCTION)
            {
                nextTile = null;
                nextFillerTile = null;
                tileSpawnedEvent.Invoke(prevTile, currTile, direction);
                return;
            }
        }

        nextTile = Instantiate(GetTileObject(tileType)).GetComponent<Tile>();
        nextTile.gameObject.SetActive(true);

        if(fillerTileType != TileType.NONE)
        {
            nextFillerTile = Instantiate(GetTileObject(fillerTileType)).GetComponent<Tile>();
            nextFillerTile.gameObject.SetActive(true);
        }

        // Example: current length 20 and next length 10 put the next tile 15 ahead. A filler of
        // length 8 makes it 23, and the filler sits at 10 + 4 = 14.
        float length = (currTile.length / 2f) + (nextTile.length/2f);

        if(fillerTileType != TileType.NONE)
        {
            length = (currTile.length / 2f) + (nextTile.length/2f) + nextFillerTile.length;
        }
        Vector3 nextPos = currTile.transform.position + (Vector3.forward * length);
        // Branches shift the tile 16 units sideways.
        if(direction == DirectionType.Left)
        {
            nextPos += Vector3.left * 16;
        }
        else if(direction == DirectionType.Right)
        {
            nextPos += Vector3.right * 16;
        }

        nextTile.transform.position = nextPos;

        if(fillerTileType != TileType.NONE)
        {
            length = currTile.length / 2f + nextFillerTile.length / 2f;
            Vector3 newNextPos = currTile.transform.position + (Vector3.forward * length);
            nextFillerTile.transform.position = newNextPos;
        }

        // Sign tiles fill their text here: a NONE tile is a station showing stationsLeft minus 2,
        // and other stops show GetTilesLeft.
        if(nextTile.itemList.Length > 0)
        {
            // Junction tiles carry two signs at indexes 0 and 1, so signTileTypes must hold at
            // least two entries.
            if(tileType == TileType.JUNCTION)
            {
                nextTile.itemList[0].SetJunctionSign(signTileTypes[0], gameManager.GetShortcutSkips());
                nextTile.itemList[1].SetJunctionSign(signTileTypes[1], gameManager.GetShortcutSkips());
            }
            else if(tileType == TileType.NONE)
                nextTile.itemList[0].SetInfoSign(gameManager.stationsLeft - 2, tileType);
            else
                nextTile.itemList[0].SetInfoSign(gameManager.GetTilesLeft(), tileType);
        }

        if(spawnExtraTile)
        {
            oldTile = prevTile;
            prevTile = currTile;
            currTile = nextTile;
            nextTile = null;
        }

        // This is skipped right after a filler is spawned off a junction, and during setup.
        if(canCallMoveEvent && gameManager.startedGame)
        {
            tileSpawnedEvent.Invoke(prevTile, currTile, direction);
        }
    }

    private GameObject GetTileObject(TileType tileType)
    {
        foreach (var item in tiles)
        {
            if(item.tileType == tileType)
            {
                return item.gameObject;
            }
        }

        // Returns null when no template has that type.
        return null;
    }

    public bool HasCarBeenBought()
    {
        return currTile.trainCarBought;
    }
    public void TrainCarBought()
    {
        currTile.trainCarBought = true;
    }
}
