// Stands in for the phone's launcher and touch screen, the host's part and no more: it starts the
// Droid app's MainLauncher activity on the main loop, records every line printed, and carries out
// typed lines as the user would on the screen:
//   tap <text or AutomationId>  touch the button or tappable control of that text or id on the page
//                               showing (for a carousel, its current slide); "tap <name> @n"
//                               touches the n-th control of that name
//   yes / no                    press the positive / negative button of the open dialog
//   pick <row>                  pick a row (0, 1, ...) of the open action sheet
//   show                        list the page's texts, images and tappable controls, and the
//                               open dialog (waits for the progress overlay to go first)
//   device off / device on      switch the simulated garage-door peripheral off or on
//   quit                        stop the main loop
// Touches wait, as a user would, until no dialog or progress overlay covers the page and the
// control is there (a dialog answer waits for the dialog), up to 60 seconds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AndroidHUD;
using static Android.Screen;
using Plugin.BLE.Simulation;
using Selrinor.Clients.Core.ViewModels.Base;
using Xamarin.Forms;
using Activity = Android.App.Activity;
using Application = Xamarin.Forms.Application;

namespace Selrinor.Launcher
{
    public static class Host
    {
        private const int TouchWaitMs = 60000;
        private static readonly object _gate = new object();
        private static readonly List<string> _lines = new List<string>();
        private static bool _started;

        /// <summary>
        /// Every line printed since Start.
        /// </summary>
        public static IReadOnlyList<string> Lines
        {
            get
            {
                lock (_lines)
                {
                    return _lines.ToArray();
                }
            }
        }

        public static int Mark()
        {
            lock (_lines)
            {
                return _lines.Count;
            }
        }

        public static IEnumerable<string> LinesSince(int mark)
        {
            lock (_lines)
            {
                return _lines.Skip(mark).ToArray();
            }
        }

        /// <summary>
        /// Application.Current.MainPage; for a carousel the carousel itself.
        /// </summary>
        public static Page CurrentPage
        {
            get { return OnMain(() => Application.Current?.MainPage); }
        }

        /// <summary>
        /// Starts the main loop and the MainLauncher activity once, and returns when the app shows
        /// its first page.
        /// </summary>
        public static void Start()
        {
            lock (_gate)
            {
                if (!_started)
                {
                    _started = true;
                    Console.SetOut(new RecordingWriter(Console.Out));
                    AppDomain.CurrentDomain.UnhandledException += (sender, e) => Console.WriteLine("[exception] " + e.ExceptionObject);
                    // The app's personal folder exists on a phone; on Linux .NET names
                    // $HOME/Documents and gives "" while that folder is missing.
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
                    MainLoop.Start();
                    Activity.Launch(FindMainLauncher());
                }
            }
            if (!WaitFor(() => Application.Current?.MainPage != null, 30000))
                throw new TimeoutException("The app showed no page.");
        }

        /// <summary>
        /// Carries out one typed line, as read from standard input.
        /// </summary>
        public static void Run(string line)
        {
            Start();
            line = line.Trim();
            if (line.Length == 0)
                return;
            Console.WriteLine("> " + line);
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "tap":
                        Touch(() => Tap(argument));
                        break;
                    case "yes":
                        Touch(() => Answer(AlertDialog.PositiveButton));
                        break;
                    case "no":
                        Touch(() => Answer(AlertDialog.NegativeButton));
                        break;
                    case "pick":
                        int row;
                        if (int.TryParse(argument, out row))
                            Touch(() => Answer(row));
                        else
                            Console.WriteLine("[launcher] pick takes a row number");
                        break;
                    case "show":
                        // Read once the progress overlay is gone, as the user would.
                        WaitFor(() => AndHUD.Shared.CurrentDialog?.IsShowing != true, TouchWaitMs);
                        OnMain(Show);
                        break;
                    case "device":
                        // The peripheral is not on the phone's main thread.
                        if (argument == "off")
                            Task.Run(SimulatedPeripheral.SwitchOff).Wait();
                        else if (argument == "on")
                            Task.Run(SimulatedPeripheral.SwitchOn).Wait();
                        else
                            Console.WriteLine("[launcher] device takes off or on");
                        break;
                    case "quit":
                        OnMain(MainLoop.Quit);
                        break;
                    default:
                        Console.WriteLine("[launcher] unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[exception] " + e);
            }
        }

        public static T OnMain<T>(Func<T> f)
        {
            if (MainLoop.IsMainThread)
                return f();
            var result = default(T);
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            MainLoop.Post(() =>
            {
                try
                {
                    result = f();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    done.Set();
                }
            });
            if (!done.Wait(60000))
                throw new TimeoutException("The main thread did not answer within 60 s.");
            error?.Throw();
            return result;
        }

        public static void OnMain(Action a)
        {
            OnMain(() =>
            {
                a();
                return true;
            });
        }

        /// <summary>
        /// Polls the condition on the main thread until it holds; false when the time runs out.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!OnMain(condition))
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        private static Type FindMainLauncher()
        {
            var droid = Assembly.Load("Selrinor.Clients.Droid");
            return droid.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        /// <summary>
        /// Retries the touch until it is done (null) or the time runs out, then prints why not.
        /// </summary>
        private static void Touch(Func<string> attempt)
        {
            var watch = Stopwatch.StartNew();
            string refused;
            while ((refused = OnMain(attempt)) != null)
            {
                if (watch.ElapsedMilliseconds > TouchWaitMs)
                {
                    Console.WriteLine("[launcher] " + refused);
                    return;
                }
                Thread.Sleep(50);
            }
        }

        private static string Answer(int which)
        {
            var dialog = AlertDialog.Current;
            if (dialog == null)
                return "no dialog is open";
            if (!dialog.Click(which))
                Console.WriteLine("[launcher] the open dialog has no " + (which == AlertDialog.PositiveButton ? "positive button" : which == AlertDialog.NegativeButton ? "negative button" : "row " + which));
            return null;
        }

        /// <summary>
        /// "name" taps the first control of that text or AutomationId, "name @n" the n-th of them.
        /// </summary>
        private static string Tap(string argument)
        {
            if (AlertDialog.Current != null)
                return "a dialog covers the page: " + AlertDialog.Current.Title;
            if (AndHUD.Shared.CurrentDialog?.IsShowing == true)
                return "the progress overlay covers the page: " + AndHUD.Shared.CurrentDialog.Text;
            var page = ShownPage();
            if (page == null)
                return "no page is showing";
            // A page takes touches once its view model has loaded (InitializeAsync sets IsBusy).
            if ((page.BindingContext as ViewModelBase)?.IsBusy == true)
                return page.GetType().Name + " is still loading";
            var name = argument;
            var index = 1;
            var at = argument.LastIndexOf(" @", StringComparison.Ordinal);
            if (at > 0 && int.TryParse(argument.Substring(at + 2), out index))
                name = argument.Substring(0, at).Trim();
            else
                index = 1;
            var controls = Tappables(page);
            var matching = controls.Where(c => c.Matches(name, StringComparison.Ordinal)).ToList();
            if (matching.Count == 0)
                matching = controls.Where(c => c.Matches(name, StringComparison.OrdinalIgnoreCase)).ToList();
            var control = matching.ElementAtOrDefault(index - 1);
            if (control == null)
                return "nothing to tap named \"" + argument + "\" on " + page.GetType().Name;
            if (!control.View.IsEnabled)
                return "\"" + argument + "\" is disabled";
            control.Touch();
            return null;
        }

        /// <summary>
        /// The page the user sees: for a carousel (or another page container) its current page.
        /// </summary>
        private static Page ShownPage()
        {
            var page = Application.Current?.MainPage;
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        private static IEnumerable<Element> Visible(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var descendant in Visible(child))
                    yield return descendant;
            }
        }

        private class Tappable
        {
            public Element Source;
            public VisualElement View;
            public string Id;
            public string Text;
            public Action Touch;
            public int Index;

            public bool Matches(string name, StringComparison comparison)
            {
                return string.Equals(Id, name, comparison) || string.Equals(Text?.Trim(), name, comparison);
            }

            public string Mark
            {
                get { return " [tap" + (Id != null ? " #" + Id : "") + (Index > 0 ? " @" + Index : "") + "]" + (View.IsEnabled ? "" : " (disabled)"); }
            }
        }

        /// <summary>
        /// Buttons, image buttons, views with a tap gesture and tappable spans of labels, in page
        /// order; controls sharing a name are numbered.
        /// </summary>
        private static List<Tappable> Tappables(Page page)
        {
            var controls = new List<Tappable>();
            void Add(Element source, VisualElement view, string text, Action touch)
            {
                controls.Add(new Tappable { Source = source, View = view, Id = string.IsNullOrEmpty(source.AutomationId) ? null : source.AutomationId, Text = text, Touch = touch });
            }
            foreach (var element in Visible(page))
            {
                if (element is Button button)
                    Add(button, button, button.Text, button.SendClicked);
                else if (element is ImageButton imageButton)
                    Add(imageButton, imageButton, null, imageButton.SendClicked);
                else if (element is View view && HasTap(view))
                    Add(view, view, (view as Label)?.Text, () => Tapped(view, view.GestureRecognizers));
                if (element is Label label && label.FormattedText != null)
                {
                    foreach (var span in label.FormattedText.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
                        Add(span, label, span.Text, () => Tapped(label, span.GestureRecognizers));
                }
            }
            foreach (var group in controls.GroupBy(c => c.Id ?? c.Text).Where(g => g.Count() > 1))
            {
                var index = 1;
                foreach (var control in group)
                    control.Index = index++;
            }
            return controls;
        }

        private static void Tapped(View view, IEnumerable<IGestureRecognizer> recognizers)
        {
            foreach (var recognizer in recognizers.OfType<TapGestureRecognizer>().ToList())
                recognizer.SendTapped(view);
        }

        private static bool HasTap(View view)
        {
            return view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        /// <summary>
        /// A drawable's name, marked when the app has no such drawable.
        /// </summary>
        private static string Describe(ImageSource source)
        {
            if (!(source is FileImageSource file))
                return source?.ToString() ?? "";
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable");
            var name = Path.GetFileNameWithoutExtension(file.File);
            var found = Directory.Exists(folder) && Directory.EnumerateFiles(folder).Any(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            return file.File + (found ? "" : " (no such drawable)");
        }

        /// <summary>
        /// One line per text, image, web view and tappable control on the page, then the progress
        /// overlay and the open dialog if any.
        /// </summary>
        private static void Show()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
            {
                Print("[show] no page");
                return;
            }
            var slide = main is CarouselPage carousel ? " slide " + carousel.Children.IndexOf(carousel.CurrentPage) + " of " + carousel.Children.Count : "";
            Print("[show] page " + main.GetType().Name + slide + (main.BackgroundImageSource != null ? " background " + Describe(main.BackgroundImageSource) : ""));
            var page = ShownPage();
            var controls = Tappables(page);
            string Mark(Element source)
            {
                return controls.FirstOrDefault(c => c.Source == source)?.Mark ?? "";
            }
            foreach (var element in Visible(page).Skip(1))
            {
                switch (element)
                {
                    case Label label:
                        var text = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
                        if (!string.IsNullOrWhiteSpace(text) || HasTap(label))
                            Print(("[show] label " + text).TrimEnd() + Mark(label));
                        foreach (var link in controls.Where(c => c.View == label && c.Source is Span))
                            Print("[show] link " + link.Text + link.Mark);
                        break;
                    case Button button:
                        Print("[show] button " + button.Text + Mark(button));
                        break;
                    case ImageButton imageButton:
                        Print("[show] image button " + Describe(imageButton.Source) + Mark(imageButton));
                        break;
                    case Image image:
                        Print("[show] image " + Describe(image.Source) + Mark(image));
                        break;
                    case WebView web:
                        Print("[show] web " + ((web.Source as UrlWebViewSource)?.Url ?? web.Source?.ToString()));
                        break;
                    case View view:
                        if (HasTap(view))
                            Print("[show] " + view.GetType().Name + Mark(view));
                        break;
                }
            }
            var hud = AndHUD.Shared.CurrentDialog;
            if (hud?.IsShowing == true)
                Print("[show] progress " + hud.Text + " " + hud.Progress);
            var dialog = AlertDialog.Current;
            if (dialog != null)
                Print("[show] " + (dialog.Items != null ? "sheet " : "dialog ") + dialog);
        }

        /// <summary>
        /// Passes everything written to standard output through, and keeps it line by line.
        /// </summary>
        private class RecordingWriter : TextWriter
        {
            private readonly TextWriter _out;
            private readonly StringBuilder _line = new StringBuilder();

            public RecordingWriter(TextWriter output)
            {
                _out = output;
            }

            public override Encoding Encoding
            {
                get { return _out.Encoding; }
            }

            public override void Write(char value)
            {
                lock (_lines)
                {
                    if (value == '\n')
                    {
                        var line = _line.ToString().TrimEnd('\r');
                        _line.Clear();
                        _lines.Add(line);
                        _out.WriteLine(line);
                    }
                    else
                    {
                        _line.Append(value);
                    }
                }
            }

            public override void Write(string value)
            {
                lock (_lines)
                {
                    foreach (var c in value ?? "")
                        Write(c);
                }
            }
        }
    }
}
