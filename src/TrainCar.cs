/*
 * One car of the train. It shows a log or coal body and keeps a log flag and coal count that
 * TrainManager reads. It toggles the matching log and coal models while showing +1 or -1 text on
 * its own icon. A car that does not exist has both bodies hidden until BuyCar turns one on.
 */
using UnityEngine;

public class TrainCar : MonoBehaviour
{
    [field: SerializeField] public bool exists {get; set;} = true;
    [field: SerializeField] public CarType carType {get; set;} // LogCar, CoalCar, NullType
    public Transform LogCar;
    public Transform CoalCar;
    public Transform timberModel;
    public Transform redWoodModel;
    public Transform[] coalModels;
    public bool log {get; set;}
    public int coal {get; set;}
    public Transform icon {get; private set;}
    public Transform iconPrefab;
    public ItemIcon iconScript {get; private set;}
    public float iconHeight;

    void Start()
    {
        // Cars that start unbought have both bodies hidden.
        if(!exists)
        {
            LogCar.gameObject.SetActive(false);
            CoalCar.gameObject.SetActive(false);
        }

        icon =  Instantiate(iconPrefab, transform);
        icon.position += Vector3.up * iconHeight;
        iconScript = icon.GetComponent<ItemIcon>();
        // This is set before the icon's Start runs, so this icon never subscribes to the global
        // hide event.
        iconScript.onlyTextIcon = true;
    }

    public void Test()
    {
        iconScript.ShowIcon(1, "Coal\n-1");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public ItemType WhichLogType()
    {
        // Returns timber when its model is active and redwood otherwise, including when the car
        // carries no log.
        if(timberModel.gameObject.activeSelf)
            return ItemType.TimberItem;
        return ItemType.RedWoodItem;
    }

    public void AddOrSellLog(bool add, ItemType itemType)
    {
        log = add;
        if(itemType == ItemType.TimberItem)
        {
            timberModel.gameObject.SetActive(add);
            // SpawnItem resets the on-car model's clicked and hovered flags so it can be selected
            // again.
            if(add)
                timberModel.GetComponent<Item>().SpawnItem();

            // Only selling shows text here, and the money shown, 4 or 6, mirrors the cost sign
            // values.
            if(!add)
            {
                string text = add ? "Timber\n+1" : "Money\n+" + 4;
                iconScript.ShowIcon(1, text);
            }
        }
        else
        {
            redWoodModel.gameObject.SetActive(add);
            if(add)
                redWoodModel.GetComponent<Item>().SpawnItem();

            if(!add)
            {
                string text = add ? "Redwood\n+1" : "Money\n+" + 6;
                iconScript.ShowIcon(1, text);
            }
        }
    }

    public void DeleteLog()
    {
        if(log)
        {
            log = false;
            if(timberModel.gameObject.activeSelf)
            {
                timberModel.gameObject.SetActive(false);
                string text = "Timber" +"\n-1";
                iconScript.ShowIcon(1, text);
            }
            else   
            {
                redWoodModel.gameObject.SetActive(false);
                string text = "Redwood" +"\n-1";
                iconScript.ShowIcon(1, text);
            }
        }
    }

    public void AddCoal()
    {
        // coal rises on every call, and a model is enabled only if an inactive one remains.
        if(coal == 4)
            Debug.LogError("SHOULD NOT ADD MORE COAL");
            
        coal++;
        for (int i = 0; i < coalModels.Length; i++)
        {
            if(!coalModels[i].gameObject.activeSelf)
            {
                coalModels[i].gameObject.SetActive(true);
                iconScript.ShowIcon(1, "Coal\n+1");
                return;
            }
        }
    }

    public void BurnCoal(int amt)
    {
        int newAmt = amt;
        iconScript.ShowIcon(1, "Coal\n-" + amt.ToString(), true);
        // The loop walks from the last model backward so the latest filled slots empty first. With
        // 3 of 4 active and amt 2, models 2 and 1 turn off.
        for (int i = (coalModels.Length - 1); i >= 0; i--)
        {
            if(newAmt > 0 && coalModels[i].gameObject.activeSelf)
            {
                coalModels[i].gameObject.SetActive(false);
                newAmt--;
            }
        }
        coal-= amt;
    }

    public bool CanAddCoal()
    {
        // There is room while the count is below the number of models.
        return coal != coalModels.Length;
    }

    public void BuyCar(CarType _carType)
    {
        exists = true;
        carType = _carType;
        if(_carType == CarType.CoalCar)
        {
            CoalCar.gameObject.SetActive(true);
        }
        else if(_carType == CarType.LogCar)
        {
            LogCar.gameObject.SetActive(true);
        }
        iconScript.ShowIcon(1, "Car\n+1");
    }

    public void SpawnCoal(int amt)
    {
        coal = amt;
        // This activates models 0 to amt-1, so amt must not exceed coalModels.Length.
        for (int i = 0; i < coal; i++)
        {
            coalModels[i].gameObject.SetActive(true);
        }
    }
}
