/*
 * Owns the train's cars as TrainMovement and TrainCar pairs at matching indexes and turns game
 * events into car actions. Purchases fill the first existing car with room, coal burns from the
 * back and starting coal loads from the front, and sold logs are summed into money. When
 * TileSpawner raises tileSpawnedEvent, MoveTrainsListener sends every car to the new stop,
 * straight or along the junction's left or right spline, each spaced back by its cumulative gap.
 * Speed mirrors the spline guide prefab's MaxSpeed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Splines;

public class TrainManager : MonoBehaviour
{
    public TrainMovement[] trains;
    public float speed {get; private set;}
    private TrainCar[] trainCars;
    [SerializeField] public SplineAnimate splineGuidePrefab;
    public float[] gaps;
    public bool change;
    public ParticleSystem particles;

    // Start is called before the first frame update
    void Start()
    {
        // Particles are cleared at start so none show before the first move.
        particles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        speed = splineGuidePrefab.MaxSpeed;
        trainCars = new TrainCar[trains.Length];
        for (int i = 0; i < trains.Length; i++)
        {
            // Cars line up on x = 0 behind the origin, each further back by its cumulative gap.
            trains[i].transform.position = new Vector3(0, trains[i].transform.position.y, -GetNewCarZ(i));
            trainCars[i] = trains[i].GetComponent<TrainCar>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is resynced every frame, so changes made to the prefab elsewhere are picked up.
        speed = splineGuidePrefab.MaxSpeed;
    }

    public void IncreaseSpeed()
    {
        // Both the prefab and the cached speed rise by 4, so new spline guides and straight moves
        // use the same value.
        splineGuidePrefab.MaxSpeed += 4;
        speed += 4;
    }

    public void TrainMovingListener(bool moving)
    {
        if(!moving)
        {
            // Stopping only halts emission, so particles already out fade naturally, unlike the
            // clear in Start.
            particles.Stop(false, ParticleSystemStopBehavior.StopEmitting);
            return;
        }
        particles.Play();
    }

    public bool BuyItem(Item item)
    {
        // Returns true only when a car took the item, and in that case Selected plays the pickup
        // feedback. A full train returns false and leaves the item untouched.
        if(item.itemType == ItemType.TimberItem || item.itemType == ItemType.RedWoodItem)
        {
            for (int i = 0; i < trainCars.Length; i++)
            {
                if(trainCars[i].exists && trainCars[i].carType == CarType.LogCar && trainCars[i].log == false)
                {
                    trainCars[i].AddOrSellLog(true, item.itemType);
                    item.Selected();
                    return true;
                }
            }
            return false;
        }
        if(item.itemType == ItemType.CoalItem)
        {
            for (int i = 0; i < trainCars.Length; i++)
            {
                if(trainCars[i].exists && trainCars[i].carType == CarType.CoalCar && trainCars[i].CanAddCoal())
                {
                    trainCars[i].AddCoal();
                    item.Selected();
                    return true;
                }
            }
            return false;
        }

        return false;
    }

    public void BuyCar(Item item)
    {
        // Any item other than a coal car item is treated as a log car.
        CarType type = item.itemType == ItemType.CoalCarItem ? CarType.CoalCar : CarType.LogCar;
        for (int i = 0; i < trainCars.Length; i++)
        {
            // The first missing slot is filled, and nothing happens when every car exists.
            if(!trainCars[i].exists)
            {
                trainCars[i].BuyCar(type);
                item.Selected();
                return;
            }
        }
    }

    public int NumberOfCars()
    {
        int count = 0;
        for (int i = 0; i < trainCars.Length; i++)
        {
            // Only the unbroken run of existing cars from the front is counted, so existing,
            // existing, missing, existing gives 2.
            if(!trainCars[i].exists)
                break;
            count++;
        }
        return count;
    }

    public void BurnCoal(int amt)
    {
        int newAmt = amt;
        for (int i = trainCars.Length - 1; i >= 0; i--)
        {
            if(trainCars[i].exists && trainCars[i].carType == CarType.CoalCar && trainCars[i].coal > 0)
            {
                // Each car burns the smaller of its coal and what remains. With amt 5, the last
                // coal car at 3 and an earlier one at 4, it burns 3 and then 2.
                int minVal = trainCars[i].coal < newAmt ? trainCars[i].coal : newAmt;
                trainCars[i].BurnCoal(Mathf.Clamp(newAmt, 0, minVal));
                newAmt -= Mathf.Clamp(newAmt, 0, minVal);
            }
            if(newAmt == 0)
                break;
        }
    }

    public int SellLogs(int timberPrice, int redwoodPrice)
    {
        int money = 0;
        for (int i = 0; i < trains.Length; i++)
        {
            if(trainCars[i].exists && trainCars[i].carType == CarType.LogCar && trainCars[i].log)
            {
                ItemType itemType = trainCars[i].WhichLogType();
                trainCars[i].AddOrSellLog(false, itemType);
                // Each log earns the passed price for its type after the car shows its money text
                // and clears the log.
                money += itemType == ItemType.TimberItem ? timberPrice : redwoodPrice;
            }
        }
        return money;
    }

    public void RemoveLog(TrainCar trainCarScript)
    {
        trainCarScript.DeleteLog();
    }

    public int CountCoal()
    {
        int total = 0;

        for (int i = 0; i < trains.Length; i++)
        {
            if(trainCars[i].exists && trainCars[i].carType == CarType.CoalCar)
                total += trainCars[i].coal;
        }
        return total;
    }

    public bool AllCarsBought()
    {
        for (int i = 0; i < trains.Length; i++)
        {
            if(!trainCars[i].exists)
                return false;
        }

        return true;
    }

    public void SpawnStartingCoal(int amt)
    {
        int newAmt = amt;
        for (int i = 0; i < trains.Length; i++)
        {
            if(trainCars[i].exists && trainCars[i].carType == CarType.CoalCar)
            {
                // Each coal car receives at most 4, so amt 6 gives the first coal car 4 and the
                // next one 2.
                trainCars[i].SpawnCoal(Mathf.Clamp(newAmt, 0, 4));
                newAmt -= Mathf.Clamp(newAmt, 0, 4);
            }
            if(newAmt == 0)
                break;

        }
    }

    public void MoveTrainsListener(Tile prevTile, Tile nextTile, DirectionType direction)
    {
        if(direction == DirectionType.Center)
        {
            for (int i = 0; i < trains.Length; i++)
            {
                // Straight moves target the new tile's stop, with each car offset back along z by
                // its gap sum.
                trains[i].MoveToPoint(nextTile.nextStop.position + (Vector3.back * GetNewCarZ(i)), speed);
            }
        }
        else if(direction == DirectionType.Left)
        {
            // Branch moves follow the spline on the junction tile being left.
            MoveTrainsJunction(prevTile.LeftSpline, nextTile.nextStop.position);
        }
        else if(direction == DirectionType.Right)
        {
            MoveTrainsJunction(prevTile.RightSpline, nextTile.nextStop.position);
        }
    }

    void MoveTrainsJunction(SplineContainer spline, Vector3 nextTilePos)
    {
        var position = spline.Splines[0].Knots.ToList()[0].Position;
        // The first knot is transformed to world space as the cars' start point.
        Vector3 startPos = spline.transform.TransformPoint(position);

        // The container is set on the prefab before cloning, so each clone inherits this spline.
        splineGuidePrefab.Container = spline;
        // The end point adds only the container's position, without its rotation or scale.
        Vector3 splineEndPos = (Vector3)spline.Spline.Knots.Last().Position + spline.transform.position;
        for (int i = 0; i < trains.Length; i++)
        {
            // Each car gets its own guide instance to follow the spline.
            SplineAnimate splineGuide = Instantiate(splineGuidePrefab);
            trains[i].MoveOnSpline(startPos, nextTilePos + (Vector3.back * GetNewCarZ(i)), splineGuide, speed, splineEndPos);
        }
    }

    /// <summary>
    /// Adds gaps[0] through gaps[carIndex], so gaps must have at least as many entries as trains.
    /// For example, gaps 2, 5 and 5 put car 2 at 12 back.
    /// </summary>
    float GetNewCarZ(int carIndex)
    {
        float z = 0f;
        for (int i = 0; i < carIndex + 1; i++)
        {
            z += gaps[i];
        }
        return z;
    }
}
