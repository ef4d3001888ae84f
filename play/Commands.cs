// The start program: reads the player's commands, one a line, hands them to the game as the engine would,
// and runs frames until the game has answered.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Commands
{
    public static void Main(string[] args)
    {
        // The save folder defaults to triangle-puzzle under the user's local application data and
        // reaches the game through Scene.Start; a --data argument replaces it.
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "triangle-puzzle");
        int? seed = null;
        // Arguments are read as flag and value pairs. A flag with nothing after it is dropped,
        // since with one argument the test 0 + 1 < 1 fails at once. An unknown flag skips its
        // value too, and a repeated flag keeps its last value.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            // A seed that is not a whole number makes int.Parse throw before anything is built.
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }
        // Scene.Start settles the game before it returns, so the first command acts on a game at
        // rest.
        Scene.Start(data, seed);
        string line;
        // Reads until input ends. Blank and all-space lines are skipped, which keeps Run from
        // getting a line with no words, and each command's text is written as it comes back,
        // newline included.
        while ((line = Console.ReadLine()) != null)
            if (line.Trim() != "") Console.Write(Run(line));
    }

    /// <summary>Runs one command and gives back what it prints.</summary>
    public static string Run(string line)
    {
        // Runs of spaces are dropped, so arguments are read by their place after the command word
        // in w[0].
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "tap":
            case "drag":
                // Both start like a finger on the waiting piece: a press at its screen point, then
                // one frame so the game sees the press before anything moves. A tap releases
                // straight after; a drag first steers the piece's first child triangle onto the
                // cell at row w[1], column w[2].
                BlockHolderScript piece = Piece();
                if (piece == null) return "no piece is waiting\n";
                Engine.Press(Camera.main.WorldToScreenPoint(piece.transform.position));
                Engine.Frame();
                if (w[0] == "drag") Aim(piece.transform.GetChild(0), int.Parse(w[1]), int.Parse(w[2]));
                Engine.Release();
                break;
            // press, move and release take screen pixels and, like tap and drag, break out to
            // Settle, so the next command finds the game at rest.
            case "press": Engine.Press(new Vector3(float.Parse(w[1]), float.Parse(w[2]))); break;
            case "move": Engine.Move(new Vector3(float.Parse(w[1]), float.Parse(w[2]))); break;
            case "release": Engine.Release(); break;
            // Arguments that parse as integers go in as boxed ints and the rest as strings, and
            // their types choose the overload in Click: click X Foo 3 looks for Foo with an int.
            // Click settles on its own, so this returns straight away.
            case "click": return Click(w[1], w[2], w.Skip(3).Select(a => int.TryParse(a, out int n) ? (object)n : a).ToArray());
            // Adds the given fraction to the first ScrollRect that Unity returns, e.g. swipe -0.25
            // at 0.5 leaves it at 0.25.
            case "swipe": Object.FindObjectsOfType<ScrollRect>()[0].horizontalNormalizedPosition += float.Parse(w[1]); break;
            case "wait":
                // Seconds times 60 frames, so wait 1.5 runs 90 frames. It skips Settle, so a
                // movement can be seen part of the way through.
                for (int i = 0; i < float.Parse(w[1]) * 60; i++) Engine.Frame();
                return "";
            case "show": return Show();
            default: return "unknown command " + w[0] + "\n";
        }
        Settle();
        return "";
    }

    /// <summary>Runs frames until nothing has moved or changed for a second and a half, or 20 seconds have passed.</summary>
    public static void Settle()
    {
        string before = "";
        // At 60 frames a second, 1200 frames is 20 seconds and 90 frames is 1.5 seconds. Any
        // change sets still back to 0, so the 90 must come in a row.
        for (int frame = 0, still = 0; frame < 1200 && still < 90; frame++)
        {
            Engine.Frame();
            // The snapshot joins every transform's position, z angle to two decimals and scale,
            // every Text's contents and every scroll position to three decimals, so a change finer
            // than what is printed counts as none.
            string now = string.Join(";", Object.FindObjectsOfType<Transform>().Select(t => t.position + " " + t.eulerAngles.z.ToString("0.00") + " " + t.localScale))
                + string.Join(";", Object.FindObjectsOfType<Text>().Select(t => t.text))
                + string.Join(";", Object.FindObjectsOfType<ScrollRect>().Select(s => s.horizontalNormalizedPosition.ToString("0.000")));
            // While Engine.Waiting is true no frame counts as still, however unchanged the
            // snapshot.
            still = now == before && !Engine.Waiting ? still + 1 : 0;
            before = now;
        }
    }

    /// <summary>The piece at the bottom, or the bomb while one is out.</summary>
    static BlockHolderScript Piece() => Object.FindObjectsOfType<BlockHolderScript>().FirstOrDefault(h => h.home.y == -3.2f && h.transform.childCount > 0);

    static GridTriangleScript[] Cells() => Object.FindObjectsOfType<GridTriangleScript>();

    // Moves the pointer a part of the way that the triangle misses the cell by, each frame, as a person aiming
    // by eye would, until it has stayed on the cell for a while.
    static void Aim(Transform triangle, int row, int col)
    {
        // First throws when no cell has that row and column, e.g. drag 1 0, since row r holds only
        // columns r to 10 - r.
        GridTriangleScript cell = Cells().First(c => c.GetGridY() == row && c.GetGridX() == col);
        // Ends after 600 frames, after 10 frames running within 0.01 units of the cell's centre,
        // or once the triangle is destroyed.
        for (int frame = 0, on = 0; frame < 600 && on < 10 && triangle != null; frame++)
        {
            Vector3 miss = cell.transform.position - triangle.position;
            on = Vector2.Distance(cell.transform.position, triangle.position) < 0.01f ? on + 1 : 0;
            // The miss is turned into pixels at 1920 per 2 × orthographicSize world units, and
            // half of it is added to the pointer, so each frame closes about half the gap: with
            // orthographicSize 5, a 1-unit miss moves the pointer 96 pixels, then about 48.
            Engine.Move(Input.mousePosition + miss * (0.5f * 1920f / (2f * Camera.main.orthographicSize)));
            Engine.Frame();
        }
    }

    // A button: the public method of that scene object's script.
    static string Click(string objectName, string methodName, object[] args)
    {
        GameObject target = GameObject.Find(objectName);
        if (target == null) return "no object " + objectName + "\n";
        // Scripts are tried in component order, and only the first whose type has a matching
        // method is invoked.
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            // The argument types choose among overloads; with no arguments only a parameterless
            // overload matches.
            MethodInfo method = script.GetType().GetMethod(methodName, args.Select(a => a.GetType()).ToArray());
            if (method == null) continue;
            string said = "";
            // An exception thrown inside the method becomes the command's output, and the game is
            // settled either way.
            try { method.Invoke(script, args); }
            catch (TargetInvocationException e) { said = methodName + " failed: " + e.InnerException.Message + "\n"; }
            Settle();
            return said;
        }
        return "no method " + methodName + " on " + objectName + "\n";
    }

    static string Show()
    {
        var o = new StringWriter();
        o.WriteLine("board (row 5 on top; 0 free, 1-4 a colour, 10 a bomb):");
        // Rows print from the top down, indented three spaces for each row above row 1, and each
        // cell takes three characters, so the rows centre: row 5's one cell (column 5) sits 12
        // spaces in, over row 1's nine.
        for (int row = 5; row >= 1; row--)
            o.WriteLine(new string(' ', (row - 1) * 3) + string.Join(" ", Cells().Where(c => c.GetGridY() == row).OrderBy(c => c.GetGridX()).Select(c => c.GetColorInt().ToString().PadLeft(2))));
        foreach (Text text in Object.FindObjectsOfType<Text>()) o.WriteLine(text.name + ": " + text.text.Replace("\n", " / "));
        foreach (ScrollRect view in Object.FindObjectsOfType<ScrollRect>()) o.WriteLine(view.name + " at " + view.horizontalNormalizedPosition.ToString("0.00"));
        o.WriteLine("canvases on: " + string.Join(", ", Object.FindObjectsOfType<Canvas>().Where(c => c.enabled).Select(c => c.name)));
        // The target is compared with the spots in the order shown, and the first match is named;
        // one matching none reads InitialPos. The Shop Panel starts at (-1500, 0), which is also
        // its offScreenLeft, so at rest it reads OffScreenLeft.
        foreach (PositionScript p in Object.FindObjectsOfType<PositionScript>())
            o.WriteLine(p.name + " heads to " + (p.target.Equals(p.position1) ? "Position1" : p.target.Equals(p.offScreenLeft) ? "OffScreenLeft"
                : p.target.Equals(p.offScreenRight) ? "OffScreenRight" : p.target.Equals(p.onScreenRight) ? "OnScreenRight" : "InitialPos"));
        BlockHolderScript piece = Piece();
        // The angle is rounded to whole degrees, and the colours are each child triangle's colour
        // int in child order.
        o.WriteLine(piece == null ? "no piece is waiting" : "waiting piece (turned " + Mathf.Round(piece.transform.eulerAngles.z) + "): colours "
            + string.Join(" ", piece.GetComponentsInChildren<TriangleBlockScript>().Select(t => t.colour)));
        return o.ToString();
    }
}
