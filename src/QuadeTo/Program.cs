/*
 * Starts the program by installing a global mouse message filter and loading icons on the UI
 * thread, then runs the filter setup on a background delegate while a splash form pumps messages;
 * the main form opens only after that load succeeds, and a failed load ends Main.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace QuadeTo
{
    static class Program
    {
        public const string Version = "0.0";

        [STAThread]
        static void Main()
        {
            var app = new System.Windows.Application();
            MouseCatcher = new GlobalMouseCatcher();
            Application.AddMessageFilter(MouseCatcher);
            // BitmapImages belong to the thread that makes them, so the icons load here, not in the Loader.
            TELLERADeviceIcons.LoadIcons();
            Loader loader = LoadAssets;
            // The loader is passed as its own async state so LoaderCompleted can call EndInvoke on
            // it.
            loader.BeginInvoke(LoaderCompleted, loader);
            AssetLoader();
            if (loadFailed)
                return;
            app.Run(new Form1());
        }

        static void LoadAssets()
        {
            DeviceFilterConstructor.InitializeFilter(false);
        }

        public static GlobalMouseCatcher MouseCatcher;
        public static SplashForm splashscreen;

        static bool loadComplete;
        static bool loadFailed;
        static void AssetLoader()
        {
            splashscreen = new SplashForm();
            splashscreen.Show();
            loadComplete = false;
            loadFailed = false;
            // Keeps the splash up for 40 rounds of 25 ms, about one second, unless the load fails
            // first.
            for (int i = 0; i < 1000; i += 25)
            {
                Application.DoEvents();
                Thread.Sleep(25);
                if (loadFailed)
                    break;
            }
            // Then polls every 100 ms until the callback sets a flag.
            while (true)
            {
                if (loadComplete || loadFailed)
                    break;

                Application.DoEvents();
                Thread.Sleep(25 * 4);
            }
        }
        delegate void Loader();
        static void LoaderCompleted(IAsyncResult result)
        {
            try
            {
                ((Loader)result.AsyncState).EndInvoke(result);
                loadComplete = true;
            }
            catch (Exception)
            {
                loadFailed = true;
            }
        }
        public static MenuStructure TELLERAMenu = new MenuStructure();
    }
}
