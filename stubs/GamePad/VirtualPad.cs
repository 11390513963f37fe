// Stand-in for a gamepad, for machines that have none. Loaded into the game as a .NET startup
// hook (DOTNET_STARTUP_HOOKS), it attaches one SDL virtual game controller through the SDL2
// library the game already loads, then plays commands read from standard input, one a line:
//   press BUTTON            down for about 100 ms, then up (for 50 ms, so the next press is seen)
//   hold BUTTON MS          down for MS milliseconds, then up likewise
//   stick Left|Right X Y    X and Y from -1 to 1 (Y up is positive), held until the next stick command
//   wait MS
// BUTTON is a name of MonoGame's Buttons (A, B, Back, Start, DPadUp, DPadDown, DPadLeft, DPadRight...).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

internal class StartupHook
{
    public static void Initialize()
    {
        new Thread(() => { VirtualPad.Attach(); VirtualPad.Play(Console.In); }) { IsBackground = true }.Start();
    }
}

public static class VirtualPad
{
    const string Sdl = "libSDL2-2.0.so.0";
    const uint SDL_INIT_GAMECONTROLLER = 0x2000;
    const int SDL_JOYSTICK_TYPE_GAMECONTROLLER = 1;

    [DllImport(Sdl)] static extern uint SDL_WasInit(uint flags);
    [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
    [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int device_index);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

    // MonoGame's names for SDL's game controller buttons, in SDL_GameControllerButton order.
    static readonly string[] buttons = { "A", "B", "X", "Y", "Back", "BigButton", "Start", "LeftStick", "RightStick",
        "LeftShoulder", "RightShoulder", "DPadUp", "DPadDown", "DPadLeft", "DPadRight" };

    static IntPtr joystick;

    /// <summary>
    /// Waits until the game has started SDL's game controller subsystem, then plugs the pad in.
    /// </summary>
    public static void Attach()
    {
        while (SDL_WasInit(SDL_INIT_GAMECONTROLLER) == 0)
            Thread.Sleep(10);
        joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(SDL_JOYSTICK_TYPE_GAMECONTROLLER, 6, 15, 0));
        if (joystick == IntPtr.Zero)
            throw new InvalidOperationException("SDL could not attach a virtual game controller");
    }

    public static void Play(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            try { Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }

    public static void Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "press": Hold(words[1], 100); break;
            case "hold": Hold(words[1], int.Parse(words[2])); break;
            case "stick": Stick(words[1], Number(words[2]), Number(words[3])); break;
            case "wait": Thread.Sleep(int.Parse(words[1])); break;
            default: throw new ArgumentException("unknown command: " + command);
        }
    }

    public static void Hold(string button, int milliseconds)
    {
        Set(button, true);
        Thread.Sleep(milliseconds);
        Set(button, false);
        Thread.Sleep(50);
    }

    /// <summary>
    /// Sets a button down or up; the game reads it when it next pumps SDL's events.
    /// </summary>
    public static void Set(string button, bool down)
    {
        int index = Array.IndexOf(buttons, button);
        if (index < 0)
            throw new ArgumentException("unknown button: " + button);
        SDL_JoystickSetVirtualButton(joystick, index, (byte)(down ? 1 : 0));
    }

    /// <summary>
    /// Sets the Left or Right stick; SDL's Y axis points down, so Y is turned over.
    /// </summary>
    public static void Stick(string stick, float x, float y)
    {
        int axis = stick == "Left" ? 0 : stick == "Right" ? 2 : throw new ArgumentException("unknown stick: " + stick);
        SDL_JoystickSetVirtualAxis(joystick, axis, (short)(Math.Clamp(x, -1, 1) * 32767));
        SDL_JoystickSetVirtualAxis(joystick, axis + 1, (short)(Math.Clamp(-y, -1, 1) * 32767));
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
