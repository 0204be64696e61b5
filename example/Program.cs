// The start: loads the scene and plays it from typed commands, doing the host's part (frames, the
// mouse, the buttons, and a text view of the screen).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static GameManager game => GameObject.Find("Script").GetComponent<GameManager>();

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        while((line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.WriteLine(Command(line.Trim()));
    }

    /// <summary>
    /// Does what a typed command says, lets a few seconds of frames pass and returns the screen.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', 2);
        string name = words.Length > 1 ? words[1] : "";
        if(words[0] == "click")
            Click(name);
        else if(words[0] == "hover")
            Hover(name);
        else if(words[0] == "go")
            Go();
        else if(words[0] == "faster")
            game.trainManager.IncreaseSpeed();
        else if(words[0] == "restart")
            game.Restart();
        else if(words[0] == "wait")
            Engine.Run(float.Parse(name, CultureInfo.InvariantCulture));
        else
            return "Commands: click NAME, hover NAME, go, faster, restart, wait SECONDS, quit";
        Settle();
        return Screen();
    }

    public static void Start()
    {
        Engine.Clear();
        Engine.sceneLoader = () => Scene.Load();
        Scene.Load();
        Engine.Run(1);
    }

    /// <summary>
    /// Frames run until the train stands still, then a few seconds more.
    /// </summary>
    static void Settle()
    {
        for (int i = 0; i < 5000 && game.isTrainMoving; i++)
            Engine.Frame();
        Engine.Run(3);
    }

    /// <summary>
    /// The active object of that name nearest the front car.
    /// </summary>
    public static Transform Find(string name)
    {
        Vector3 front = game.trainManager.trains[0].transform.position;
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).OrderBy(t => Vector3.Distance(t.position, front)).FirstOrDefault();
    }

    /// <summary>
    /// Puts the mouse over it for one frame.
    /// </summary>
    static bool Hover(string name)
    {
        Transform target = Find(name);
        if(target == null)
        {
            Console.WriteLine("There is no " + name + " here.");
            return false;
        }
        Input.mousePosition = Camera.main.WorldToScreenPoint(target.position);
        Engine.Frame();
        return true;
    }

    static void Click(string name)
    {
        if(!Hover(name))
            return;
        Input.leftButtonDown = true;
        Engine.Frame();
        Input.leftButtonDown = false;
    }

    /// <summary>
    /// The next stop button, with the mouse on it and so off the world.
    /// </summary>
    static void Go()
    {
        Input.mousePosition = Vector3.one * -1000;
        game.NextStop();
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        foreach (TMP_Text text in Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != "" && t.GetComponent<ItemIcon>() == null))
            screen.AppendLine(text.name + ": " + text.text.Replace("\n", " | "));
        foreach (ItemIcon icon in Object.FindObjectsOfType<ItemIcon>())
        {
            string shown = new[] {"ShowIcon", "ShowItemIcon", "ShowX"}.FirstOrDefault(icon.animator.GetBool);
            if(shown != null)
                screen.AppendLine("icon of " + icon.transform.parent.name + ": " + (shown + " " + icon.itemIconText.text.Replace("\n", " ")).Trim());
        }
        foreach (TrainCar car in game.trainManager.trains.Select(train => train.GetComponent<TrainCar>()))
        {
            var models = car.coalModels.Append(car.timberModel).Append(car.redWoodModel).Where(model => model.gameObject.activeInHierarchy);
            screen.AppendLine(car.name + ": " + (car.exists ? car.carType + " " + string.Join(", ", models.Select(model => model.name)) : "not bought"));
        }
        return screen.ToString();
    }
}
