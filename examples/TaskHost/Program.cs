namespace TaskHost
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices.WindowsRuntime;
    using System.Text;
    using System.Threading.Tasks;
    using ApiServer;
    using Facebook.Client.Core.Infrastructure;
    using Facebook.Data;
    using Facebook.Data.Models;
    using Facebook.SocialIntegration;
    using Windows;
    using Windows.ApplicationModel.AppService;
    using Windows.ApplicationModel.Background;
    using Windows.Foundation.Collections;
    using Windows.Networking.PushNotifications;
    using Windows.Security.Authentication.Web.Core;
    using Windows.Security.Authentication.Web.Provider;
    using Windows.Security.Credentials;
    using Windows.Security.Cryptography.DataProtection;
    using Windows.UI.Notifications;

    /// <summary>
    /// Does the Windows background host's part: signs a user in as the sign-in service would,
    /// starts a task by its entry point with a trigger's details, and prints what the Windows
    /// stand-ins keep.
    /// </summary>
    public static class Program
    {
        private const string Usage =
            "usage: TaskHost signin <userId> <userName> <accessToken>\n" +
            "       TaskHost run <task type full name> [trigger] [--cancel-after <ms>] [--api <data>] [--access-denied]\n" +
            "       TaskHost fire <registration name> [trigger] [options as for run]\n" +
            "       TaskHost initialize|unregister [--access-denied]\n" +
            "       TaskHost add-account <id> <user name>\n" +
            "       TaskHost show\n" +
            "trigger: --appservice <op>... | --push <content> | --toast-action <arguments> [--input key=value]...\n" +
            "         | --token-request <client id> [--scope <scope>] [--account <id>] | --delete-account";

        public static int Main(string[] args)
        {
            // Sends anything written through Trace to the console.
            Trace.Listeners.Add(new ConsoleTraceListener());
            // The result is the exit code: 0 when done, 1 when no registration has the name, 2 for
            // bad usage.
            return RunAsync(args).GetAwaiter().GetResult();
        }

        public static async Task<int> RunAsync(string[] args)
        {
            switch (args.FirstOrDefault())
            {
                // The when clauses check the argument count; any other count falls through to
                // usage.
                case "signin" when args.Length == 4:
                    await SignIn(args[1], args[2], args[3]);
                    return 0;
                case "run" when args.Length >= 2:
                    await Run(args[1], args.Skip(2).ToList());
                    return 0;
                case "fire" when args.Length >= 2:
                    // The first registration with this name is used; others with the same name are
                    // ignored.
                    BackgroundTaskRegistration registration = BackgroundTaskRegistration.AllTasks.Values.Cast<BackgroundTaskRegistration>().FirstOrDefault(r => r.Name == args[1]);
                    if (registration == null)
                    {
                        Console.Error.WriteLine("No registration named " + args[1]);
                        return 1;
                    }

                    await Run(registration.TaskEntryPoint, args.Skip(2).ToList());
                    return 0;
                case "initialize":
                case "unregister":
                    // Refuses background access for this command only when the flag is given.
                    BackgroundExecutionManager.AccessDenied = args.Contains("--access-denied");
                    // Stores are read first, so only what the command changes is printed.
                    Dictionary<string, string> before = ReadStores();
                    // true lets Activator use a non-public constructor.
                    IInitializeTasksClass tasks = (IInitializeTasksClass)Activator.CreateInstance(FindType("Facebook.BackgroundTasks.Infrastructure.InitializeTasks2"), true);
                    if (args[0] == "initialize")
                    {
                        tasks.Initialize();
                    }
                    else
                    {
                        tasks.UnregisterTasks();
                    }

                    PrintStores(before);
                    return 0;
                case "add-account" when args.Length == 3:
                    WebAccountManager.AddAccount(new WebAccount { Id = args[1], UserName = args[2] });
                    return 0;
                case "show":
                    // An empty baseline prints every store.
                    PrintStores(new Dictionary<string, string>());
                    return 0;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
        }

        /// <summary>
        /// Writes the session the way the app stores it: each field protected on its own.
        /// </summary>
        private static async Task SignIn(string userId, string userName, string accessToken)
        {
            // The LOCAL=user descriptor ties the protected bytes to the current user.
            DataProtectionProvider provider = new DataProtectionProvider("LOCAL=user");
            // Each value is UTF-8 encoded, then protected on its own.
            Func<string, Task<byte[]>> protect = async value => (await provider.ProtectAsync(Encoding.UTF8.GetBytes(value).AsBuffer())).ToArray();
            EncryptedUserSettings settings = new EncryptedUserSettings
            {
                AccessToken = await protect(accessToken),
                UserId = await protect(userId),
                UserName = await protect(userName),
                SessionKey = await protect(string.Empty),
                SessionSecret = await protect(string.Empty),
                Locale = await protect("en-US")
            };
            await new FileService().WriteFile("userSettings.v2.dat", settings);
            Console.WriteLine($"Signed in {userName} ({userId})");
        }

        private static async Task Run(string taskTypeName, List<string> options)
        {
            // Null when a flag is missing or is the last argument.
            string api = Option(options, "--api");
            string cancelAfter = Option(options, "--cancel-after");
            // Null without --appservice; an empty list when no ops follow it.
            List<string> operations = Values(options, "--appservice");
            BackgroundExecutionManager.AccessDenied = options.Contains("--access-denied");

            // A null resource is allowed in using; only a server that was made gets disposed.
            using (FileApiServer server = api != null ? new FileApiServer(api) : null)
            {
                if (server != null)
                {
                    // Set before the task starts, so the whole run uses this server's address.
                    Environment.SetEnvironmentVariable("API_BASE_URI", server.Start().ToString());
                }

                // The trigger options are applied in this order: push, toast action, token
                // request, delete account, app service; each one given replaces the one before.
                object triggerDetails = Option(options, "--push") is string push ? new RawNotification(push) : null;
                if (Option(options, "--toast-action") is string argument)
                {
                    ValueSet input = new ValueSet();
                    // Each --input must be followed by key=value; a missing value or a value
                    // without '=' throws.
                    for (int i = options.IndexOf("--input"); i >= 0; i = options.IndexOf("--input", i + 1))
                    {
                        // Split at the first '=', so a value may hold '='; a repeated key keeps
                        // its last value.
                        string[] pair = options[i + 1].Split('=', 2);
                        input[pair[0]] = pair[1];
                    }

                    triggerDetails = new ToastNotificationActionTriggerDetail(argument, input);
                }

                if (Option(options, "--token-request") is string clientId)
                {
                    // Without --account the request carries no accounts.
                    List<WebAccount> accounts = Option(options, "--account") is string account ? new List<WebAccount> { new WebAccount { Id = account } } : new List<WebAccount>();
                    WebTokenRequest request = new WebTokenRequest(clientId, Option(options, "--scope"));
                    // The redirect URI is built from the client id in the ms-app scheme.
                    triggerDetails = new WebAccountProviderTriggerDetails(new WebAccountProviderGetTokenSilentOperation(new WebProviderTokenRequest(request, accounts, new Uri("ms-app://" + clientId + "/"))));
                }

                if (options.Contains("--delete-account"))
                {
                    triggerDetails = new WebAccountProviderTriggerDetails(new WebAccountProviderDeleteAccountOperation());
                }

                if (operations != null)
                {
                    // user is null when nobody is signed in, and the owner of home ops is then
                    // null.
                    CurrentUser user = await new CurrentUserSettingsReader(new FileService()).ReadEncryptedUserSettings();
                    // With --cancel-after, GoodBye is held back, so the run ends only by
                    // cancellation.
                    PeopleApp peopleApp = new PeopleApp(operations, user?.UserSettings.UserId, cancelAfter != null);
                    triggerDetails = new AppServiceTriggerDetails(new AppServiceConnection(peopleApp.Answer));
                }

                Dictionary<string, string> before = ReadStores();
                // true lets Activator use a non-public constructor.
                IBackgroundTask task = (IBackgroundTask)Activator.CreateInstance(FindType(taskTypeName), true);
                BackgroundTaskInstance instance = new BackgroundTaskInstance(triggerDetails);
                if (cancelAfter != null)
                {
                    // A non-number throws here, before the task starts; the timer fires apart from
                    // Run, and the task's Canceled handler gets Abort as its reason.
                    _ = Task.Delay(int.Parse(cancelAfter)).ContinueWith(_ => instance.Cancel(BackgroundTaskCancellationReason.Abort));
                }

                // Run may return before its work ends, so the end is taken from the instance's
                // Completion.
                task.Run(instance);

                await instance.Completion;
                // Tells whether the task ended by completing a deferral or by returning from Run.
                Console.WriteLine(instance.DeferralTaken ? "Deferral completed" : "Run returned");
                PrintStores(before);
            }
        }

        /// <summary>
        /// Finds an entry point by its full name among the program's assemblies, as Windows does.
        /// </summary>
        private static Type FindType(string fullName)
        {
            // Only Facebook*.dll files in the base directory are searched, and the first assembly
            // that has the type wins.
            return Directory.GetFiles(AppContext.BaseDirectory, "Facebook*.dll")
                .Select(file => Assembly.Load(Path.GetFileNameWithoutExtension(file)).GetType(fullName))
                .FirstOrDefault(type => type != null) ?? throw new ArgumentException("No task class " + fullName);
        }

        private static string Option(List<string> options, string name)
        {
            int index = options.IndexOf(name);
            // A flag with nothing after it counts as absent.
            return index >= 0 && index + 1 < options.Count ? options[index + 1] : null;
        }

        private static List<string> Values(List<string> options, string name)
        {
            int index = options.IndexOf(name);
            // Values run until the next argument that starts with "--".
            return index < 0 ? null : options.Skip(index + 1).TakeWhile(value => !value.StartsWith("--")).ToList();
        }

        private static Dictionary<string, string> ReadStores()
        {
            string folder = Path.GetDirectoryName(SystemStore.PathOf("any"));
            // Stores are the .json files in SystemStore's folder, keyed by file name without
            // extension; DataProtection.json is never read or printed, and a missing folder means
            // no stores.
            return Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*.json").Where(f => Path.GetFileName(f) != "DataProtection.json").ToDictionary(f => Path.GetFileNameWithoutExtension(f), File.ReadAllText)
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Prints each store that differs from what it was before.
        /// </summary>
        private static void PrintStores(Dictionary<string, string> before)
        {
            // New and changed stores are printed; a store that was deleted is not.
            foreach (KeyValuePair<string, string> store in ReadStores().Where(s => !before.TryGetValue(s.Key, out string old) || old != s.Value))
            {
                Console.WriteLine($"== {store.Key} ==\n{store.Value}");
            }
        }
    }
}
