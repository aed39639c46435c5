// The host's part, which the Unity engine plays in the game: it builds the scenes, runs the
// frame loop at a fixed step and turns console commands into input, one command a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Seconds that one simulated frame lasts; Frame moves the truck and steps the engine by it, so
    /// "wait 1" runs about twenty frames.
    /// </summary>
    const float step = 0.05f;

    public static void Main()
    {
        Boot(Path.Combine(AppContext.BaseDirectory, "saves"));
        string line;
        // Reading stops at the end of input, at the line quit, or once Application.quitRequested
        // is set, which is checked before each read.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line != "quit")
        {
            try
            {
                // A failing command, such as an unknown object name or a missing or unparsable
                // number, only prints its message, and the loop reads on.
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    public static void Boot(string dataPath)
    {
        // The engine is reset first. The data path and platform are set before scene 0 is built,
        // so they are in place when its scripts first run.
        Engine.Reset();
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        Application.platform = RuntimePlatform.WindowsPlayer;
        SystemInfo.deviceUniqueIdentifier = Environment.MachineName;
        // The indices are the scene numbers that scripts load by: Splash's LoadScene asks for 1,
        // the menu.
        Engine.scenes[0] = Scenes.Splash;
        Engine.scenes[1] = Scenes.Menu;
        Engine.scenes[2] = Scenes.Game;
        Engine.Build(0);
        Frame();
    }

    public static void Run(string line)
    {
        // The command is split off at the first space, so "drag Play 3 -2" gives the command drag
        // and the values Play, 3 and -2. The type command uses the whole rest, spaces included. A
        // command with no argument gets no values, so reading values[0] throws.
        string[] words = line.Split(' ', 2);
        string[] values = words.Length > 1 ? words[1].Split(' ') : new string[0];
        switch (words[0])
        {
            case "click":
                // A click is a drag by zero.
                drag(values[0], 0, 0);
                break;
            case "drag":
                drag(values[0], float.Parse(values[1]), float.Parse(values[2]));
                break;
            case "type":
                Input.inputString = words[1];
                // When a touch keyboard is open and active, the text is appended to it as well.
                if (TouchScreenKeyboard.current != null && TouchScreenKeyboard.current.active)
                {
                    TouchScreenKeyboard.current.text += words[1];
                }
                Frame();
                break;
            case "key":
                // Key names are matched ignoring case, so "key return" gives KeyCode.Return.
                Input.keysDown.Add(Enum.Parse<KeyCode>(values[0], true));
                Frame();
                break;
            case "wait":
                for (float t = 0; t < float.Parse(values[0]); t += step)
                {
                    Frame();
                }
                break;
            case "drive":
                Scenes.truck.velocity = new Vector3(float.Parse(values[0]), 0, float.Parse(values[1]));
                foreach (Rigidbody wheel in Scenes.wheels)
                {
                    // Wheels spin about x at the truck's speed over 0.5: "drive 3 4" gives a speed
                    // of 5 and a spin of 10.
                    wheel.angularVelocity = new Vector3(Scenes.truck.velocity.magnitude / 0.5f, 0, 0);
                }
                Frame();
                break;
            case "hit":
                // An unknown name makes Find return null, so hit throws and Main prints the error.
                hit(GameObject.Find(words[1]));
                Frame();
                break;
            case "show":
                foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
                {
                    Console.WriteLine(label.name + ": " + label.text);
                }
                break;
            default:
                Console.WriteLine("commands: click NAME, drag NAME DX DY, type TEXT, key KEY, wait SECONDS, drive VX VZ, hit NAME, show, quit");
                break;
        }
    }

    static void drag(string name, float dx, float dy)
    {
        // The press lands at the object's position, the pointer moves by dx and dy, and then it is
        // released, one frame each, so scripts see down, the held move and up in that order.
        Input.mousePosition = GameObject.Find(name).transform.position;
        Input.mouseDown = Input.mouseHeld = true;
        Frame();
        Input.mousePosition += new Vector3(dx, dy, 0);
        Frame();
        Input.mouseHeld = false;
        Input.mouseUp = true;
        Frame();
    }

    static void hit(GameObject other)
    {
        // Trigger colliders get OnTriggerEnter with the truck's collider. Solid objects get
        // OnCollisionEnter on both sides, with the truck's velocity as the relative velocity.
        if (other.GetComponent<Collider>().isTrigger)
        {
            other.SendMessage("OnTriggerEnter", Scenes.truck.GetComponent<Collider>());
            return;
        }
        other.SendMessage("OnCollisionEnter", new Collision { gameObject = Scenes.truck.gameObject, relativeVelocity = Scenes.truck.velocity });
        Scenes.truck.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = other, relativeVelocity = Scenes.truck.velocity });
    }

    static void Frame()
    {
        // Nothing moves until the Game scene has set the truck. Each frame the truck moves by its
        // velocity times step, so a velocity of (0, 0, 10) moves it 0.5, and every wheel is told
        // that it touches the ground.
        if (Scenes.truck)
        {
            Scenes.truck.position += Scenes.truck.velocity * step;
            foreach (Rigidbody wheel in Scenes.wheels)
            {
                wheel.gameObject.SendMessage("OnCollisionStay", new Collision { gameObject = Scenes.ground });
            }
        }
        Engine.Step(step);
    }
}
