using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlvaTix.Controllers;
using AlvaTix.Views;
using Microsoft.Win32;

namespace AlvaTix.Tests.Program
{
    /// <summary>
    /// Starts the program behind its licence check, the way Program.InitialiseApplication joins it,
    /// on one UI thread, with the registry's settings cleared and its data folder pointed at a fresh
    /// folder. Every dialog the program shows is recorded and answered by pressing a button: the next
    /// queued answer, else the first button.
    /// </summary>
    public sealed class ProgramHarness : IDisposable
    {
        static Thread _uiThread;
        static Form _marshal;
        static ProgramHarness _current;

        public readonly string Root = Path.Combine(Path.GetTempPath(), "alvatix-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Messages = new List<string>();
        public readonly Queue<string> Answers = new Queue<string>();
        public const string DefaultFormsFolder = "/Program Files/gardeNo/Defaults";
        readonly List<string> _installed = new List<string>();

        public ProgramHarness()
        {
            Directory.CreateDirectory(DataFolder);
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Soldebex", false);
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\Soldebex\Settings\DataFolder"))
                key.SetValue("data folder", Root.Replace('/', '\\'));
            _current = this;
        }

        /// <summary>The program's data root: the registry's data folder and Data\ below it.</summary>
        public string DataFolder { get { return Path.Combine(Root, "Data"); } }

        public BaseView View { get; private set; }

        /// <summary>
        /// Installs a default form as the device holds one: a zip holding workflow.xml, in
        /// \Program Files\gardeNo\Defaults\; it is removed again when the harness is disposed.
        /// </summary>
        public void AddDefaultForm(string name, string workflowXml)
        {
            var path = Path.Combine(DefaultFormsFolder, name + ".iwf");
            Directory.CreateDirectory(DefaultFormsFolder);
            File.Delete(path);
            using (var archive = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("workflow.xml").Open()))
                writer.Write(workflowXml);
            _installed.Add(path);
        }

        /// <summary>Makes a job's form folder, as the program's New job does.</summary>
        public void AddJobForm(string job, string form)
        {
            Directory.CreateDirectory(Path.Combine(DataFolder, job, form, "ike"));
            Directory.CreateDirectory(Path.Combine(DataFolder, job, form, "Images"));
        }

        /// <summary>Runs a call on the program's controller on the UI thread.</summary>
        public static void OnController(Action<GardeNoController> call)
        {
            Ui(() => call(GardeNoController.Instance));
        }

        /// <summary>The view the program shows now.</summary>
        public static BaseView CurrentView()
        {
            return Ui(() => ViewService().CurrentView);
        }

        /// <summary>Taps a button of the current view's main bar: 0 Left (Previous), 1 Menu, 2 Right (Next).</summary>
        public static void TapMainBar(int button)
        {
            Press(CurrentView(), button);
        }

        /// <summary>The rows the feature list shows, each as its text cells.</summary>
        public static List<string> FeatureListRows()
        {
            return Ui(() => GardeNoListView.Instance.List.DataRows.Cast<Resco.Controls.AdvancedList.Row>()
                .Select(row => string.Join("|", row.StringData.Where(text => !string.IsNullOrEmpty(text)))).ToList());
        }

        /// <summary>
        /// Runs Program.InitialiseApplication with the real licence manager and view helper, as Main
        /// does once the licence check has passed, and shows the view it returns.
        /// </summary>
        public BaseView Start()
        {
            View = Ui(() =>
            {
                ForgetViews();
                var program = typeof(BaseView).Assembly.GetType("AlvaTix.Program");
                var initialise = program.GetMethod("InitialiseApplication", BindingFlags.NonPublic | BindingFlags.Static);
                var view = (BaseView)Invoke(initialise, new CsEmbLicenseKeyManager.CsEmbLicenseKeyManager(), new ViewHelper());
                view.Show();
                return view;
            });
            return View;
        }

        /// <summary>Calls a static member of the program that is not public.</summary>
        public static object Invoke(MethodInfo method, params object[] arguments)
        {
            try
            {
                return method.Invoke(null, arguments);
            }
            catch (TargetInvocationException exception)
            {
                throw new InvalidOperationException(exception.InnerException.Message, exception.InnerException);
            }
        }

        public static void Ui(Action action)
        {
            Ui<object>(() => { action(); return null; });
        }

        /// <summary>Runs the call on the UI thread, waits for it and lets the UI settle.</summary>
        public static T Ui<T>(Func<T> call)
        {
            EnsureUiThread();
            T result = default(T);
            Exception failure = null;
            _marshal.Invoke((MethodInvoker)(() =>
            {
                try
                {
                    result = call();
                    Application.DoEvents();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
            }));
            if (failure != null)
                throw new InvalidOperationException(failure.Message, failure);
            return result;
        }

        static void EnsureUiThread()
        {
            if (_uiThread != null && _uiThread.IsAlive && !_marshal.IsDisposed)
                return;
            var ready = new ManualResetEvent(false);
            _uiThread = new Thread(() =>
            {
                _marshal = new Form { ShowInTaskbar = false };
                var handle = _marshal.Handle;
                var dialogs = new System.Windows.Forms.Timer { Interval = 50 };
                dialogs.Tick += (sender, args) => AnswerDialogs();
                dialogs.Start();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            _uiThread.SetApartmentState(ApartmentState.STA);
            _uiThread.Start();
            ready.WaitOne();
        }

        static void AnswerDialogs()
        {
            foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
            {
                var buttons = dialog.Controls.OfType<Button>().ToList();
                if (buttons.Count == 0)
                    continue;
                var message = dialog.Controls.Find("message", true).FirstOrDefault();
                var harness = _current;
                string answer = null;
                if (harness != null)
                {
                    harness.Messages.Add(message != null ? message.Text : dialog.Text);
                    if (harness.Answers.Count > 0)
                        answer = harness.Answers.Dequeue();
                }
                var button = buttons.FirstOrDefault(b => b.Text == answer) ?? buttons[0];
                button.PerformClick();
            }
        }

        public void Dispose()
        {
            _installed.ForEach(File.Delete);
            Ui(() =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _marshal).ToList())
                    form.Hide();
            });
            _current = null;
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// A new start of the program has none of the views an earlier start kept in static fields
        /// (the views' Instance), which Quit may have closed: those fields are cleared.
        /// </summary>
        static void ForgetViews()
        {
            foreach (var type in typeof(BaseView).Assembly.GetTypes().Where(typeof(Form).IsAssignableFrom))
                foreach (var field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(field => field.FieldType == type))
                    field.SetValue(null, null);
        }

        static IViewService ViewService()
        {
            return (IViewService)typeof(GardeNoController).GetProperty("ViewService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GardeNoController.Instance);
        }

        /// <summary>Reads a field of the target that is not public, declared by its type or a base type.</summary>
        public static T Field<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>Presses a button of a view's main bar: 0 Left (Previous), 1 Menu, 2 Right (Next).</summary>
        public static void Press(BaseView view, int button)
        {
            Ui(() => Field<Resco.Controls.CommonControls.ToolbarControl>(view, "_mainBar").PerformTap(button));
        }

        /// <summary>
        /// A key as the view gets it on the device, where BaseView turns KeyPreview on when a view
        /// is activated (under Xvfb with no window manager no form is ever activated).
        /// </summary>
        public static void PressKey(Form view, Keys key)
        {
            Ui(() =>
            {
                CallProtected(view, "OnKeyDown", new KeyEventArgs(key));
                CallProtected(view, "OnKeyUp", new KeyEventArgs(key));
            });
        }

        public static void CallProtected(Control control, string method, object argument)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { method == "WndProc" ? typeof(Message).MakeByRefType() : typeof(KeyEventArgs) }, null)
                .Invoke(control, new[] { argument });
        }

        /// <summary>Activates a shown view as a window manager would (Xvfb runs none, so Mono raises no Activated).</summary>
        public static void Activate(BaseView view)
        {
            Ui(() => typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { EventArgs.Empty }));
        }

        /// <summary>The form of the feature the program has open.</summary>
        public static AlvaTix.DomainObjects.IkeForm CurrentForm()
        {
            return Ui(() => GardeNoController.Instance.CurrentFormController.CurrentForm);
        }

        /// <summary>Taps a cell of a row of the feature list.</summary>
        public static void TapFeatureRow(int row, int cell)
        {
            Ui(() => GardeNoListView.Instance.List.PerformTap(row, cell));
        }

        /// <summary>Taps the feature list's row that shows the title.</summary>
        public static void TapFeatureRow(string title)
        {
            TapFeatureRow(FeatureListRows().FindIndex(row => row.Split('|').Contains(title)), 0);
        }

        /// <summary>The program's home screen.</summary>
        public static HomeView HomeView()
        {
            return Field<HomeView>(ViewService(), "_homeView");
        }

        /// <summary>The home screen's tree of jobs, forms and features.</summary>
        public static Resco.Controls.AdvancedTree.AdvancedTree Tree()
        {
            return Field<Resco.Controls.AdvancedTree.AdvancedTree>(HomeView(), "_dataTree");
        }

        /// <summary>Installs a default form in the job, starts the program and a new feature of the form.</summary>
        public void StartNewFeature(string job, string form, string workflowXml)
        {
            AddDefaultForm(form, workflowXml);
            AddJobForm(job, form);
            Start();
            OnController(controller => controller.StartNewFeature(form, job, true));
        }
    }
}
