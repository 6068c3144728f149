// Stand-in for XNA 3.1 gamer services: a local profile on pad one, trial mode, and a Guide that prints what it shows.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { Warning = 2 }

    public class GamerPrivileges
    {
        internal GamerPrivileges() { }
        /// <summary>
        /// Always true in this stub; XNA reports what the signed-in profile is actually allowed.
        /// </summary>
        public bool AllowPurchaseContent { get { return true; } }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedIn = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }
        public static SignedInGamerCollection SignedInGamers { get { return signedIn; } }
    }

    public sealed class SignedInGamer : Gamer
    {
        readonly GamerPrivileges privileges = new GamerPrivileges();

        internal SignedInGamer(string gamertag) { Gamertag = gamertag; }
        public bool IsGuest { get { return false; } }
        public GamerPrivileges Privileges { get { return privileges; } }
    }

    public sealed class SignedInGamerCollection
    {
        /// <summary>
        /// Pad one always holds a profile named after the operating-system user and every other pad
        /// gives null, unlike XNA, where this follows who has signed in.
        /// </summary>
        readonly SignedInGamer padOne = new SignedInGamer(Environment.UserName);

        internal SignedInGamerCollection() { }
        public SignedInGamer this[PlayerIndex index] { get { return index == PlayerIndex.One ? padOne : null; } }
    }

    public static class GamerServicesDispatcher
    {
        public static void Initialize(IServiceProvider serviceProvider) { }

        /// <summary>
        /// Closes whatever the Guide showed before the last update (what the frame that calls it
        /// showed stays visible until the next one); an open message box ends with no button chosen.
        /// </summary>
        public static void Update() { Guide.Close(); }
    }

    public static class Guide
    {
        static readonly List<GuideResult> open = new List<GuideResult>();

        /// <summary>Only tests may set this; the game always runs as the unpaid trial unless they do.</summary>
        public static bool SimulateTrialMode { get; set; } = true;
        /// <summary>
        /// Mirrors SimulateTrialMode, which starts true in this stub, whereas XNA starts it false.
        /// </summary>
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        public static bool IsVisible { get; private set; }
        static bool shownSinceUpdate;

        static void Show(string what)
        {
            Console.WriteLine("[Guide] " + what);
            IsVisible = true;
            shownSinceUpdate = true;
        }

        internal static void Close()
        {
            if (shownSinceUpdate)
            {
                shownSinceUpdate = false;
                return;
            }
            GuideResult[] closing;
            lock (open)
            {
                closing = open.ToArray();
                open.Clear();
            }
            IsVisible = false;
            foreach (GuideResult r in closing)
                r.Complete(null);
        }

        public static void ShowMarketplace(PlayerIndex player) { Show("Marketplace (" + player + "): nothing bought"); }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { Show("Sign in (" + paneCount + " pane): no change"); }

        /// <summary>
        /// Never throws when the Guide is already visible, as XNA does with
        /// GuideAlreadyVisibleException.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Show("Message box (" + player + "): " + title + " | " + text + " | [" + string.Join("] [", buttons) + "]");
            GuideResult r = new GuideResult(callback, state);
            lock (open)
                open.Add(r);
            return r;
        }

        public static int? EndShowMessageBox(IAsyncResult result) { return (int?)((GuideResult)result).Result; }

        /// <summary>
        /// Completes at once with a new StorageDevice and shows no prompt, whereas XNA shows a
        /// selector and completes later.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            GuideResult r = new GuideResult(callback, state);
            r.Complete(new StorageDevice(), true);
            return r;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) { return (StorageDevice)((GuideResult)result).Result; }

        sealed class GuideResult : IAsyncResult
        {
            readonly AsyncCallback callback;
            readonly ManualResetEvent done = new ManualResetEvent(false);

            public GuideResult(AsyncCallback callback, object state) { this.callback = callback; AsyncState = state; }

            public object Result { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return done; } }
            public bool CompletedSynchronously { get; private set; }
            public bool IsCompleted { get; private set; }

            public void Complete(object result, bool synchronously = false)
            {
                Result = result;
                CompletedSynchronously = synchronously;
                IsCompleted = true;
                done.Set();
                if (callback != null)
                    callback(this);
            }
        }
    }
}
