/*
 * Chooses between the window interface and a command line mode from the arguments, then runs one
 * command and returns an exit code: 0 for success, 1 when the operation or a container failed, 2
 * when it could not start. A command line run goes through verb parsing, argument checks,
 * registration, configuration loading and building a ContainerSigner, in that order. Each of these
 * steps that fails ends with code 2. verify skips configuration and registration and uses its own
 * library object. Folder commands handle each file separately and continue after individual
 * errors, unless a PIN was rejected.
 */
namespace ASiCSigner
{
	internal static class Program
	{
		/// <summary>
		/// These Windows API imports are used only to give command line runs a console.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		private static extern bool AllocConsole();

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		private static extern bool AttachConsole(int pid);

		/// <summary>
		/// These are the exit codes documented in commandLineHelp; scripts that check the code
		/// depend on these values.
		/// </summary>
		private const int exitCodeSuccess = 0;
		private const int exitCodeSigningFailed = 1;
		private const int exitCodeCannotStart = 2;

		/// <summary>
		/// Writes two line breaks (WriteLine plus NewLine). Any exception is swallowed, so a
		/// trailing blank line never changes the result.
		/// </summary>
		private static void ConsoleNewLine()
		{
			try
			{
				System.Console.WriteLine(System.Environment.NewLine);
			}
			catch { }
		}

		private static bool IsRegistered()
		{
			// There are three ways to count as registered: Registration._IS_DEFAULT_REGISTERED_, a
			// registration for this product name and version, or an expiration date that is still
			// in the future.
			if(Registration._IS_DEFAULT_REGISTERED_) return true;
			var thisregistration = new Registration(System.Windows.Forms.Application.ProductName, System.Windows.Forms.Application.ProductVersion);
			if(thisregistration.IsRegistered) return true;
			if(thisregistration.GetExpirationDate() > System.DateTime.Now) return true;
			return false;
		}

		private static bool IsHelpArgument(string argument)
		{
			// Only /help ignores case; the short forms must match exactly, so -H is not taken as
			// help.
			return argument == "/?" || argument == "-?" || argument == "-h" || argument == "--help" || string.Equals(argument, "/help", System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// RunCommandLine compares the matched verb with these lowercase literals using ==.
		/// </summary>
		private static readonly string[] verbs = { "create", "create-folder", "create-each", "cosign", "extend", "verify" };

		private static bool IsVerb(string argument)
		{
			return Txt.FindIgnoreCase(verbs, argument) != null;
		}

		private static bool AreExistingPaths(string[] args)
		{
			foreach(var argument in args)
			{
				// A single missing path makes the whole set count as non-paths, which sends the
				// run to the command line, where the missing path is reported.
				if(!System.IO.File.Exists(argument) && !System.IO.Directory.Exists(argument)) return false;
			}
			return true;
		}

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread.
		/// </summary>
		[System.STAThread]
		private static int Main(string[] args)
		{
			// && binds tighter than ||. The window opens when there are no arguments, or when the
			// first is neither a verb nor help and every argument exists. Examples: an existing
			// report.pdf opens the window with it selected; "create ..." and "/?" go to the
			// command line; a missing report.pdf also goes there and gets a does-not-exist
			// message.
			if(args.Length == 0 || !IsVerb(args[0]) && !IsHelpArgument(args[0]) && AreExistingPaths(args))
			{
				System.Windows.Forms.Application.EnableVisualStyles();
				System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
				System.Windows.Forms.Application.Run(new FrmMain(args.Length == 0 ? null : args));
				// The window mode always returns the success code.
				return exitCodeSuccess;
			}

			return RunCommandLine(args);
		}

		/// <summary>
		/// Prints the message followed by blank lines and returns the given code, so callers can
		/// write return Fail(...).
		/// </summary>
		private static int Fail(int exitCode, string message)
		{
			System.Console.WriteLine(message);
			ConsoleNewLine();
			return exitCode;
		}

		/// <summary>
		/// Printed for help and after argument errors; its verb list and exit codes must stay in
		/// step with the code below.
		/// </summary>
		private const string commandLineHelp = @"ASiC Signer - command line

Usage:
  ""ASiC Signer.exe"" create <container> <file1> [<file2> ...]          one container with the files
  ""ASiC Signer.exe"" create-folder <source folder> <container>        one container with all the files of the folder
                                                                     and of its subfolders (the subfolders are kept)
  ""ASiC Signer.exe"" create-each <source folder> <destination folder> one container for each file of the folder
  ""ASiC Signer.exe"" cosign <container | folder> [<output>]           adds a signature to the container(s)
  ""ASiC Signer.exe"" extend <container | folder> [<output>]           adds an archive time-stamp to the XAdES-B-LTA
                                                                     container(s) (the other containers are skipped)
  ""ASiC Signer.exe"" verify <container | folder>                      verifies the container(s)
  ""ASiC Signer.exe"" <files | folder | container>                     opens the interface with them selected

  Every command (except verify) accepts the option /config:<configuration file>, a file saved with
  File > Save Configuration As... When it is not specified, the current configuration of the interface is used
  (certificate, signature level, signature properties, time stamp server).
  cosign and extend without <output> update the container(s) in place: a container is replaced only after the
  new version is verified. The containers of a folder are the *.asice and *.sce files (without subfolders).
  Do not end a path written between quotes with a backslash: write ""C:\Folder"", not ""C:\Folder\""
  (Windows reads \"" as a quote character, so the arguments are not separated correctly).

Exit codes: 0 - success (verify: all the containers are valid); 1 - the operation failed or a container is not
            valid (for a folder: at least one file); 2 - the operation cannot start (invalid arguments or
            configuration, certificate not valid, ASiC Signer not registered).

ASiC Signer is a Windows application: the command prompt does not wait for it. To wait for it and to get the
exit code, use:
  cmd:        start """" /wait ""ASiC Signer.exe"" <arguments>   then   echo %errorlevel%
  PowerShell: (Start-Process ""ASiC Signer.exe"" -ArgumentList '<arguments>' -Wait -PassThru).ExitCode";

		private static int RunCommandLine(string[] args)
		{
			try
			{
				// As a Windows application the program has no console of its own. It writes to the
				// parent console when there is one, otherwise it opens a new one. Where kernel32.dll
				// is missing (Mono outside Windows) it already writes to its terminal.
				try { if(!AttachConsole(-1)) AllocConsole(); } catch(System.TypeLoadException) { }
				System.Console.WriteLine(System.Environment.NewLine);

				if(args.Length == 1 && IsHelpArgument(args[0]))
				{
					System.Console.WriteLine(commandLineHelp);
					ConsoleNewLine();
					return exitCodeSuccess;
				}

				// Main already sent existing paths to the window, so a single non-verb argument
				// here is a missing path. With more arguments, the first word is reported as an
				// unknown command.
				if(!IsVerb(args[0]))
				{
					if(args.Length == 1)
						System.Console.WriteLine("The file or folder does not exist: " + args[0] + "\r\n");
					else
						System.Console.WriteLine("Unknown command: " + args[0] + "\r\n");
					System.Console.WriteLine(commandLineHelp);
					ConsoleNewLine();
					return exitCodeCannotStart;
				}

				// verb holds what FindIgnoreCase returns; the checks below compare it with exact
				// lowercase strings.
				var verb = Txt.FindIgnoreCase(verbs, args[0]);
				var arguments = new System.Collections.Generic.List<string>();
				string configurationFile = null;
				for(var i = 1; i < args.Length; i++)
				{
					// Both prefixes are 8 characters long, so Substring(8) strips either one:
					// "/config:C:\a.xml" gives "C:\a.xml". A later option replaces an earlier one,
					// and the other arguments keep their order.
					if(args[i].StartsWith("/config:", System.StringComparison.OrdinalIgnoreCase) || args[i].StartsWith("-config:", System.StringComparison.OrdinalIgnoreCase))
						configurationFile = args[i].Substring(8);
					else
						arguments.Add(args[i]);
				}

				// verify needs no configuration, registration or certificate, and a /config:
				// option is ignored for it.
				if(verb == "verify") return RunVerify(arguments);

				if(configurationFile != null && !System.IO.File.Exists(configurationFile)) return Fail(exitCodeCannotStart, "Specified configuration file not exists: " + configurationFile);

				// Arguments are checked before registration and configuration, so a usage error
				// prints the help text and returns code 2.
				string validationMessage = CheckArguments(verb, arguments);
				if(validationMessage != null)
				{
					System.Console.WriteLine(validationMessage + "\r\n");
					System.Console.WriteLine(commandLineHelp);
					ConsoleNewLine();
					return exitCodeCannotStart;
				}

				if(!IsRegistered()) return Fail(exitCodeCannotStart, "ASiC Signer is not registered.");

				// Without /config: the default configuration file is read.
				if(configurationFile == null) configurationFile = Txt.defaultConfigurationFile;
				Settings settings = null;
				try
				{
					settings = new Settings(configurationFile);
					settings.ReadConfiguration();
				}
				catch(System.Exception ex)
				{
					// A damaged or foreign file gets a specific message with its full path, and
					// any other read error a general one; both return code 2.
					if(ex is System.Xml.XmlException || ex is System.IO.InvalidDataException)
						return Fail(exitCodeCannotStart, "The configuration file cannot be read: it is damaged, or it is not an ASiC Signer configuration file (" + System.IO.Path.GetFullPath(configurationFile) + "). " + ex.Message);
					return Fail(exitCodeCannotStart, "An error has occured while reading the configuration: " + ex.Message);
				}
				if(settings.InvalidValues.Count > 0) return Fail(exitCodeCannotStart, "The configuration file contains values that are not valid (" + System.IO.Path.GetFullPath(configurationFile) + "):\r\n" + settings.GetInvalidValuesMessage());

				// extend adds no signature, so the certificate is not checked for it. The printout
				// below only runs when a certificate is present.
				var checkCertificate = verb != "extend";
				ContainerSigner signer;
				try
				{
					signer = Helper.BuildContainerSigner(settings, checkCertificate);
				}
				catch(CertificateValidityException ex)
				{
					return Fail(exitCodeCannotStart, "The files cannot be signed because the digital certificate is not valid: " + ex.Message);
				}
				catch(System.Exception ex)
				{
					return Fail(exitCodeCannotStart, "An error has occured while reading the configuration: " + ex.Message);
				}
				// The signer is disposed after the command, which releases any certificate it
				// owns.
				using(signer)
				{
					if(signer.DigitalSignatureCertificate != null)
					{
						System.Console.WriteLine("Signing certificate: " + signer.DigitalSignatureCertificate.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false) + " (" + Txt.SignatureFormats.BaselineName(settings.SignatureFormat) + ", " + settings.HashAlgorithm + ")");

						var warning = Helper.GetCertificateUsageWarning(signer.DigitalSignatureCertificate);
						if(warning != null) System.Console.WriteLine("Warning: " + warning);
					}

					switch(verb)
					{
						case "create":
							// CheckArguments has already enforced the counts, so the indexing is
							// in range. Example: [out.asice, a.txt, b.txt] gives the container
							// out.asice and the files a.txt and b.txt.
							return RunCreate(signer, settings, arguments[0], arguments.GetRange(1, arguments.Count - 1));
						case "create-folder":
							return RunCreateFolder(signer, settings, arguments[0], arguments[1]);
						case "create-each":
							return RunFolder(signer, settings, verb, arguments[0], arguments[1]);
						default:
							// cosign or extend (the files must be a container or a folder)
							string output = arguments.Count > 1 ? arguments[1] : arguments[0];
							// For a folder input, CheckArguments required any given output to be
							// an existing folder, so output here is a folder as well.
							if(System.IO.Directory.Exists(arguments[0])) return RunFolder(signer, settings, verb, arguments[0], output);
							return RunContainer(signer, settings, verb, arguments[0], output);
					}
				}
			}
			catch(System.Exception ex)
			{
				// Any exception not handled above ends the run with code 1, not with the start-up
				// code 2.
				System.Console.WriteLine("An error has occured : " + ex.Message);
				ConsoleNewLine();
				return exitCodeSigningFailed;
			}
		}

		private static string CheckArguments(string verb, System.Collections.Generic.List<string> arguments)
		{
			foreach(var argument in arguments)
			{
				try
				{
					// GetFullPath is called only to reject malformed paths early; its result is
					// discarded.
					System.IO.Path.GetFullPath(argument);
				}
				catch(System.Exception ex)
				{
					return "A path is invalid: " + ex.Message;
				}
			}

			switch(verb)
			{
				case "create":
					if(arguments.Count < 2) return "The command create needs the container and at least one file to sign.";
					if(!Txt.ContainerExtensions.IsContainer(arguments[0])) return "The container must have the extension .asice or .sce: " + arguments[0];
					// The folder is taken from the full path, so a bare name such as out.asice
					// refers to the current folder.
					if(!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(arguments[0])))) return "The folder of the container does not exist: " + arguments[0];
					// The loop starts at 1 because arguments[0] is the container.
					for(var i = 1; i < arguments.Count; i++)
					{
						if(!System.IO.File.Exists(arguments[i])) return "The file to sign does not exist: " + arguments[i];
					}
					return null;
				case "create-folder":
					if(arguments.Count != 2) return "The command create-folder needs the source folder and the container.";
					if(!System.IO.Directory.Exists(arguments[0])) return "The source folder does not exist: " + arguments[0];
					if(!Txt.ContainerExtensions.IsContainer(arguments[1])) return "The container must have the extension .asice or .sce: " + arguments[1];
					if(!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(arguments[1])))) return "The folder of the container does not exist: " + arguments[1];
					return null;
				case "create-each":
					if(arguments.Count != 2) return "The command create-each needs the source folder and the destination folder.";
					if(!System.IO.Directory.Exists(arguments[0])) return "The source folder does not exist: " + arguments[0];
					// The destination folder must already exist; nothing here creates it.
					if(!System.IO.Directory.Exists(arguments[1])) return "The destination folder does not exist: " + arguments[1];
					return null;
				default:
					// cosign or extend
					if(arguments.Count != 1 && arguments.Count != 2) return "The command " + verb + " needs the container (or the folder with containers) and, optionally, the output.";
					// For a folder input, the output, when given, must be an existing folder. The
					// container extension is checked only when the output is a file.
					if(System.IO.Directory.Exists(arguments[0]))
					{
						if(arguments.Count == 2 && !System.IO.Directory.Exists(arguments[1])) return "The destination folder does not exist: " + arguments[1];
						return null;
					}
					// A file input is only checked for existence here, not for a container
					// extension.
					if(!System.IO.File.Exists(arguments[0])) return "The container or folder does not exist: " + arguments[0];
					if(arguments.Count == 2)
					{
						if(!Txt.ContainerExtensions.IsContainer(arguments[1])) return "The output container must have the extension .asice or .sce: " + arguments[1];
						if(!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(arguments[1])))) return "The folder of the output container does not exist: " + arguments[1];
					}
					return null;
			}
		}

		private static int RunCreate(ContainerSigner signer, Settings settings, string container, System.Collections.Generic.List<string> files)
		{
			try
			{
				signer.CreateContainer(files, container);
				// Success and failure are both logged; the second WriteLog argument is true only
				// for failure entries.
				Helper.WriteLog("The files " + string.Join(", ", files.ToArray()) + " were signed (" + settings.SignatureFormat + ") in the container " + container, false);
			}
			catch(System.Exception ex)
			{
				Helper.WriteLog("The files " + string.Join(", ", files.ToArray()) + " were not signed. The error message is: " + ex.Message, true);
				// A failure here gives exit code 1, unlike the start-up failures, which give 2.
				return Fail(exitCodeSigningFailed, "An error has occured : " + ex.Message);
			}
			System.Console.WriteLine("The container was signed successfully (" + files.Count + " file(s)): " + container);
			ConsoleNewLine();
			return exitCodeSuccess;
		}

		private static int RunCreateFolder(ContainerSigner signer, Settings settings, string folder, string container)
		{
			int filesCount;
			try
			{
				filesCount = signer.CreateContainerFromFolder(folder, container);
				Helper.WriteLog("The folder " + folder + " (" + filesCount + " files) was signed (" + settings.SignatureFormat + ") in the container " + container, false);
			}
			catch(System.Exception ex)
			{
				Helper.WriteLog("The folder " + folder + " was not signed. The error message is: " + ex.Message, true);
				return Fail(exitCodeSigningFailed, "An error has occured : " + ex.Message);
			}
			System.Console.WriteLine("The container was signed successfully (" + filesCount + " file(s) of the folder): " + container);
			ConsoleNewLine();
			return exitCodeSuccess;
		}

		/// <summary>
		/// Handles one container for cosign or extend; any verb other than cosign that reaches here
		/// is treated as extend.
		/// </summary>
		private static int RunContainer(ContainerSigner signer, Settings settings, string verb, string input, string output)
		{
			try
			{
				if(verb == "cosign")
				{
					signer.CoSignContainer(input, output);
					Helper.WriteLog("The container " + input + " was co-signed (" + settings.SignatureFormat + ") and the resulting container is " + output, false);
					System.Console.WriteLine("The signature was added to the container: " + output);
				}
				else
				{
					signer.ExtendContainer(input, output);
					Helper.WriteLog("An archive time-stamp was added to the container " + input + " and the resulting container is " + output, false);
					System.Console.WriteLine("The archive time-stamp was added to the container: " + output);
				}
			}
			catch(System.Exception ex)
			{
				Helper.WriteLog("The operation " + verb + " on the container " + input + " failed. The error message is: " + ex.Message, true);
				return Fail(exitCodeSigningFailed, "An error has occured : " + ex.Message);
			}
			ConsoleNewLine();
			return exitCodeSuccess;
		}

		private static int RunFolder(ContainerSigner signer, Settings settings, string verb, string sourceFolder, string destinationFolder)
		{
			// create-each takes ordinary files and makes one container per file, while cosign and
			// extend take the folder's containers.
			var files = verb == "create-each" ? Helper.GetFilesToSignEach(sourceFolder) : Helper.GetContainerFiles(sourceFolder);
			// An empty folder is not an error here: the message is printed and the exit code is 0.
			if(files.Length == 0) return Fail(exitCodeSuccess, verb == "create-each" ? "No files to sign were found in the source folder. Nothing was signed." : "No containers (*.asice, *.sce) were found in the folder. Nothing was changed.");

			var outputNames = new string[files.Length];
			// create-each replaces the array with names from GetEachContainerNames, using the
			// configured container extension. For cosign and extend, each output keeps its input's
			// name, so with the default output each file is replaced at its own path.
			if(verb == "create-each")
				outputNames = Helper.GetEachContainerNames(files, settings.ContainerExtension);
			else
				for(var i = 0; i < files.Length; i++)
					outputNames[i] = files[i].Name;

			// These counters feed the summary. Skipped files are not errors and do not affect the
			// exit code.
			int processed = 0, skipped = 0, errors = 0;
			string lastError = string.Empty;
			for(var i = 0; i < files.Length; i++)
			{
				var file = files[i];
				var output = System.IO.Path.Combine(destinationFolder, outputNames[i]);
				// Each file has its own try, so one failure does not stop the others.
				try
				{
					if(verb == "create-each")
						signer.CreateContainer(new string[] { file.FullName }, output);
					else if(verb == "cosign")
						signer.CoSignContainer(file.FullName, output);
					else
						signer.ExtendContainer(file.FullName, output);

					Helper.WriteLog("The operation " + verb + " on the file " + file.FullName + " succeeded; the resulting container is " + output, false);
					System.Console.WriteLine("OK      " + file.Name + " -> " + output);
					processed++;
				}
				catch(NoArchiveTimestampException)
				{
					System.Console.WriteLine("SKIPPED " + file.Name + " (no XAdES-B-LTA signature)");
					skipped++;
				}
				catch(System.Exception ex)
				{
					errors++;
					lastError = ex.Message + " File name: " + file.Name;
					System.Console.WriteLine("ERROR   " + file.Name + ": " + ex.Message);
					Helper.WriteLog("The operation " + verb + " on the file " + file.FullName + " failed. The error message is: " + ex.Message, true);
					// After a PIN rejection the loop stops, so the remaining files are not
					// attempted.
					if(Helper.IsPinRejected(settings)) break;
				}
			}

			System.Console.WriteLine();
			// Example: 5 files with 3 done, 1 skipped and 1 failed print "Processed: 3 of 5,
			// skipped: 1, errors: 1. Last error: ..." and return 1. Only the last error message is
			// kept.
			System.Console.WriteLine("Processed: " + processed + " of " + files.Length + (skipped > 0 ? ", skipped: " + skipped : string.Empty) + (errors > 0 ? ", errors: " + errors + ". Last error: " + lastError : string.Empty));
			ConsoleNewLine();
			return errors > 0 ? exitCodeSigningFailed : exitCodeSuccess;
		}

		private static int RunVerify(System.Collections.Generic.List<string> arguments)
		{
			// verify accepts exactly one path.
			if(arguments.Count != 1)
			{
				System.Console.WriteLine("The command verify needs the container or the folder with containers." + "\r\n");
				System.Console.WriteLine(commandLineHelp);
				ConsoleNewLine();
				return exitCodeCannotStart;
			}

			var containers = new System.Collections.Generic.List<string>();
			if(System.IO.Directory.Exists(arguments[0]))
			{
				foreach(var file in Helper.GetContainerFiles(arguments[0])) containers.Add(file.FullName);
				// Unlike RunFolder, an empty folder here fails with code 2.
				if(containers.Count == 0) return Fail(exitCodeCannotStart, "No containers (*.asice, *.sce) were found in the folder: " + arguments[0]);
			}
			else if(System.IO.File.Exists(arguments[0]))
				containers.Add(arguments[0]);
			else
				return Fail(exitCodeCannotStart, "The container or folder does not exist: " + arguments[0]);

			// verify builds its own library object instead of a ContainerSigner, so it needs no
			// certificate or configuration.
			var asic = new SignLib.Asic.AsicSignature(Helper.doNotSignSignedFile);
			int notValid = 0;
			foreach(var container in containers)
			{
				var verification = ContainerVerification.Verify(asic, container);
				if(verification.IsValid)
					System.Console.WriteLine("VALID     " + container + " (" + verification.SignaturesCount + " signature(s))");
				else
				{
					notValid++;
					System.Console.WriteLine("NOT VALID " + container + ": " + verification.Error);
				}
				// Signers are listed even for a container that is not valid, as long as a
				// signature count was read; a count of 0 lists none.
				for(var i = 0; i < verification.SignaturesCount; i++)
				{
					try
					{
						// Each certificate is disposed after its names are printed. A failure for
						// one signer is reported, and the other signers are still listed.
						using(var certificate = asic.GetDigitalSignatureCertificate(container, i))
						{
							System.Console.WriteLine("          signer " + (i + 1) + ": " + certificate.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false) + " (issued by " + certificate.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, true) + ")");
						}
					}
					catch(System.Exception ex)
					{
						System.Console.WriteLine("          signer " + (i + 1) + ": the certificate cannot be read (" + ex.Message + ")");
					}
				}
			}
			ConsoleNewLine();
			// Returns code 1 when any container is not valid and 0 when all are valid.
			return notValid > 0 ? exitCodeSigningFailed : exitCodeSuccess;
		}
	}
}
