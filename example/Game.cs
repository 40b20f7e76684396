// The host's part, which Unity plays for these scripts: builds a scene in code as Unity would load
// it, with the Inspector values a designer would set, feeds the player's input, runs frames and tells
// what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game builds one of four scenes from named objects, turns text commands into engine input, steps
/// frames through Host and describes the visible state on one line. The constructor resets all
/// engine state before building, so each Game replaces any earlier scene. Run sets the input, runs
/// one or more frames, then calls Screen. Screen looks objects up by the fixed names the scene
/// builders gave them and empties each AudioSource's played list as it reports it.
/// </summary>
public class Game
{
    /// <summary>
    /// The step passed to every Host.Frame; wait times are divided by it to count frames.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// AudioClip fields with one of these names get their digit as the clip name, e.g. field
    /// "seven" gets clip "7".
    /// </summary>
    private static readonly string[] digits = { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine" };

    /// <summary>
    /// A second Add under the same name replaces the entry here, though the first object stays in
    /// the scene.
    /// </summary>
    private readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();

    /// <summary>Builds the scene (village, saladese, terrain or voxels) and runs its first frame.</summary>
    public Game(string scene, string arg = null)
    {
        // Without this, behaviours, coroutines, held input and the cursor state of an earlier
        // scene would run on in this one.
        Host.Reset();
        if (scene == "village") Village(arg == "angry");
        else if (scene == "saladese") Saladese();
        else if (scene == "terrain") Terrain();
        else if (scene == "voxels") Voxels(int.Parse(arg ?? "4"));
        else throw new ArgumentException("no scene called " + scene + "; there are village, saladese, terrain and voxels");
        // Awake and then Start run here for every behaviour in the order added, so the scene is
        // set up before the first Screen.
        Host.Frame(FrameTime);
    }

    private GameObject Add(string name, GameObject parent = null, Vector3 position = default)
    {
        GameObject o = new GameObject(name);
        // The parent is set before localPosition, so the position is relative to the parent.
        o.transform.parent = parent?.transform;
        o.transform.localPosition = position;
        objects[name] = o;
        return o;
    }

    /// <summary>
    /// The camera child sits 0.6 above the player's origin; Screen reads pitch from it and yaw from
    /// the player.
    /// </summary>
    private void Player<T>(Vector3 position) where T : Component, new()
    {
        GameObject player = Add("Player", null, position);
        player.AddComponent<Rigidbody>();
        player.AddComponent<T>();
        Add("FirstPersonCamera", player, new Vector3(0, 0.6f, 0)).AddComponent<Camera>();
    }

    private void Village(bool angry)
    {
        Player<PlayerController>(new Vector3(0, 1, 0));
        // Set before the constructor's first frame, so Awake and Start already see it.
        objects["Player"].GetComponent<PlayerController>().playerName = "Alex";
        Add("SpawnPoint", null, new Vector3(0, 1, 0));
        Add("World");

        // Half a unit ahead of the player, so within the reach of a click.
        GameObject villager = Add("Villager", null, new Vector3(0, 1, 0.8f));
        villager.tag = "NPC";
        // Centred at z 0.8, the box spans z 0.5 to 1.1 and y 0 to 2, so a level forward ray from
        // the camera at (0, 1.6, 0) meets it at distance 0.5.
        villager.AddComponent<BoxCollider>().size = new Vector3(0.6f, 2, 0.6f);
        NPC_Base npc = villager.AddComponent<NPC_Base>();
        npc.villagerName = "Bea";
        npc.catchphrase = "pumpkin";
        npc.currentEmotion = angry ? NPC_Base.Emotion.Angry : NPC_Base.Emotion.Normal;

        // Added after NPC_Base, whose Start must find the UI before Animalese's Start hides it.
        GameObject animalese = Add("Animalese");
        animalese.AddComponent<AudioSource>();
        // Clips returns the component it filled, so speechDelay can be set in the same expression.
        Clips(animalese.AddComponent<Animalese>()).speechDelay = 0.02f;

        // The text is a child of its panel, so hiding the panel makes Shown false for the text
        // too.
        Add("Display Text", Add("Speech Panel")).AddComponent<Text>();
        Add("name", Add("Name Plate")).AddComponent<Text>();
        foreach (string button in new[] { "Next", "Goodbye", "Conversation", "Job Request" })
            Add(button).AddComponent<Button>();

        Add("Date").AddComponent<Text>();
        Add("Time").AddComponent<Text>();
        Add("Clock").AddComponent<Clock>();
    }

    private void Saladese()
    {
        GameObject speaker = Add("Saladese");
        speaker.AddComponent<AudioSource>();
        speaker.AddComponent<InputField>();
        Saladese saladese = Clips(speaker.AddComponent<Saladese>());
        saladese.speechString = "Type, then press return";
        saladese.speechDelay = 0.1f;
        Add("Display Text").AddComponent<Text>();
    }

    private void Terrain()
    {
        GameObject ground = Add("Terrain");
        ground.tag = "Terrain";
        ground.AddComponent<MeshFilter>();
        ground.AddComponent<MeshCollider>();
        ground.AddComponent<Marching>();
        // Above the ground, which Marching fills up to height 2.5 by default.
        Player<PlayerControllerOldTerrain>(new Vector3(8, 5, 4));
    }

    private void Voxels(int resolution)
    {
        VoxelGrid grid = Add("Voxel Grid").AddComponent<VoxelGrid>();
        grid.resolution = resolution;
        // A prefab is an asset, not a part of the scene.
        grid.voxelPrefab = new GameObject("Voxel");
        // Inactive, so Host never calls its behaviours and Raycast skips it; Instantiate copies
        // only its name and tag, and the clones are active.
        grid.voxelPrefab.SetActive(false);
    }

    /// <summary>The 36 phoneme clips, blank placeholders named after their digit or letter.</summary>
    private static T Clips<T>(T speaker)
    {
        // Only public fields of T whose type is exactly AudioClip are filled.
        foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            int digit = Array.IndexOf(digits, field.Name);
            // Any other field keeps its own name, e.g. a field "a" gets clip "a".
            field.SetValue(speaker, new AudioClip(digit >= 0 ? digit.ToString() : field.Name));
        }
        return speaker;
    }

    /// <summary>Does what one command of the player says, runs its frames, and tells what the screen shows.</summary>
    public string Run(string command)
    {
        // Split on single spaces; a command with too few words, such as "axis Horizontal", throws.
        string[] words = command.Trim().Split(' ');
        // The words after the first are joined again, so names with spaces such as "Job Request"
        // stay whole.
        string rest = string.Join(" ", words.Skip(1));
        int frames = 1;

        if (words[0] == "axis") Input.SetAxis(words[1], Number(words[2]));
        else if (words[0] == "mouse")
        {
            Input.SetAxis("Mouse X", Number(words[1]));
            Input.SetAxis("Mouse Y", Number(words[2]));
        }
        else if (words[0] == "hold" || words[0] == "release") Input.Hold(rest, words[0] == "hold");
        else if (words[0] == "press") Input.Press(rest);
        else if (words[0] == "click")
        {
            // A button that is inactive in the hierarchy can't be clicked; a shown one has its
            // handlers invoked directly.
            if (objects.TryGetValue(rest, out GameObject o) && o.GetComponent<Button>() != null && o.activeInHierarchy)
                o.GetComponent<Button>().onClick.Invoke();
            else
                Console.WriteLine("(no button " + rest + " is shown, so it can't be clicked)");
        }
        else if (words[0] == "type") objects["Saladese"].GetComponent<InputField>().text = rest;
        else if (words[0] == "wait") frames = Math.Max(1, (int)Math.Round(Number(rest) / FrameTime));
        else Console.WriteLine("(unknown command: " + command + ")");

        // The command's input acts in this first frame. Then the mouse axes go back to 0, so a
        // mouse move lasts one frame while an "axis" value stays until set again.
        Host.Frame(FrameTime);
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        // Starts at 1 because one frame has already run.
        for (int i = 1; i < frames; i++)
            Host.Frame(FrameTime);
        return Screen();
    }

    /// <summary>One line of what the screen shows now, with the clips played since the last line.</summary>
    public string Screen()
    {
        List<string> parts = new List<string>();

        // Only the village and terrain scenes have a player.
        if (objects.TryGetValue("Player", out GameObject player))
            parts.Add("player " + Place(player.transform.position) + " yaw " + Number(player.transform.localEulerAngles.y)
                + " pitch " + Number(objects["FirstPersonCamera"].transform.localEulerAngles.x) + " cursor " + Cursor.lockState);
        if (Shown("Name Plate"))
            parts.Add("plate " + TextOf("name"));
        if (Shown("Display Text"))
            parts.Add("says \"" + TextOf("Display Text") + "\"");

        string[] buttons = objects.Values.Where(o => o.GetComponent<Button>() != null && o.activeInHierarchy).Select(o => o.name).ToArray();
        if (buttons.Length > 0)
            parts.Add("buttons " + string.Join(", ", buttons));
        if (Shown("Date"))
            parts.Add("date " + TextOf("Date") + " time " + TextOf("Time"));

        List<string> clips = new List<string>();
        foreach (AudioSource source in objects.Values.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null))
        {
            clips.AddRange(source.played.Select(p => p.clip.name + (p.pitch != 1 ? "@" + Number(p.pitch) : "")));
            // Cleared so each clip is reported only once.
            source.played.Clear();
        }
        if (clips.Count > 0)
            parts.Add("clips " + string.Join(" ", clips));

        if (objects.TryGetValue("Terrain", out GameObject terrain))
        {
            Mesh mesh = terrain.GetComponent<MeshFilter>().mesh;
            // Three indices make one triangle, and Marching gives each triangle its own three
            // vertices, so vertices are three times triangles.
            parts.Add("mesh " + mesh.vertices.Length + " vertices " + mesh.triangles.Length / 3 + " triangles");
            // The centre of the view, so the ray runs straight along the camera's forward
            // direction.
            Ray ray = objects["FirstPersonCamera"].GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5f, 0.5f, 1));
            parts.Add(Physics.Raycast(ray, out RaycastHit hit) ? "aim " + Place(hit.point) + " on " + hit.transform.gameObject.name : "aim at nothing");
        }

        if (objects.TryGetValue("Voxel Grid", out GameObject grid))
        {
            // Children come in the order their objects were created in the engine.
            Transform[] voxels = Enumerable.Range(0, grid.transform.childCount).Select(grid.transform.GetChild).ToArray();
            parts.Add("voxels " + voxels.Length + string.Concat(voxels.Select(v => " " + Place(v.position) + " size " + Number(v.localScale.x))));
        }
        return string.Join(" | ", parts);
    }

    /// <summary>
    /// False for names that this scene never built, so Screen can check the parts of every scene.
    /// </summary>
    private bool Shown(string name) => objects.TryGetValue(name, out GameObject o) && o.activeInHierarchy;

    private string TextOf(string name) => objects[name].GetComponent<Text>().text;

    /// <summary>
    /// Invariant culture, so "0.5" parses whatever the machine's locale; malformed text throws.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Adding 0 turns -0 into 0, so "-0" is never printed; "0.##" rounds to two decimals, e.g. 2.5
    /// gives "2.5".
    /// </summary>
    private static string Number(float f) => (f + 0f).ToString("0.##", CultureInfo.InvariantCulture);

    private static string Place(Vector3 v) => "(" + Number(v.x) + ", " + Number(v.y) + ", " + Number(v.z) + ")";
}
