namespace SpinFire.Scripting.Managers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using Controls.PythonNETCompletionWindow;
    using Controls.PythonNETConsole;
    using Controls.Utilities;
    using Interfaces;
    using Providers;
    using Microsoft.Scripting.Actions;
    using Python.Runtime;

    /// <summary>
    /// Manages Python.NET Engines.
    /// Singleton.
    /// </summary>
    public class PythonNETEngineManager : IScriptEngineManager
    {
        /// <summary>
        /// Read back from the process environment after Initialize has appended the library paths,
        /// so it also includes any value the process already had.
        /// </summary>
        private const string PythonPathEnvironmentVariable = "PYTHONPATH";

        /// <summary>
        /// Set to the first library path before the engine starts, so the interpreter finds its
        /// standard library there.
        /// </summary>
        private const string PythonHomeEnvironmentVariable = "PYTHONHOME";

        /// <summary>
        /// Joined to the first library path, e.g. "&lt;lib&gt;\python39.dll"; it has to match the
        /// interpreter found in that folder.
        /// </summary>
        private const string PythonVersionDll = "python39.dll";

        /// <summary>
        /// Holds the delegate that sends script output to PythonStdout. The scope init script runs
        /// after this name is set, so it can refer to it.
        /// </summary>
        private const string SpinFirePrintVariableName = "__spinfireprint__";

        /// <summary>
        /// Holds the delegate that forwards a shell command text to PythonOsSystem. The host runs
        /// it; Python does not.
        /// </summary>
        private const string SpinFireOsSystemVariableName = "__spinfireossystem__";

        /// <summary>
        /// Holds the delegate that reads a line from ScriptConsole. It blocks until the console
        /// answers.
        /// </summary>
        private const string SpinFireInputVariableName = "__spinfireinput__";

        /// <summary>
        /// Imported as a module in each prepared scope. AddSpinFireVariables sets context values on
        /// it as attributes.
        /// </summary>
        private const string SpinFireContextVariableName = "spinfirecontext";

        /// <summary>
        /// A statement is skipped once its failure count is above this value. With 3, it is
        /// attempted at most four times.
        /// </summary>
        private const int MaxImportTryCount = 3;

        /// <summary>
        /// A guessed assignment ending in one of these characters continues on a later line, so its
        /// type cannot be read from this line.
        /// </summary>
        private const string ObjectPossessiveSubdividers = ",([{";

        /// <summary>
        /// Keeps the trailing dotted name, e.g. "a, b.c" gives "b.c".
        /// </summary>
        private static readonly Regex EvalStringRegex = new("[\\w.]+$", RegexOptions.Compiled);

        private static readonly Regex MatchStringRegex = new("[\"']([^\"']*)[\"']", RegexOptions.Compiled);

        private static readonly Regex FirstElementRegex = new("^\\w+", RegexOptions.Compiled);

        /// <summary>
        /// Each match runs from the start of a line up to the end of a """ block. Splitting on it
        /// therefore also drops any text before the opening quotes on that line.
        /// </summary>
        private static readonly Regex TripleQuoteRegex = new(".*?\\\"{3}[\\s\\S]+?\\\"{3}", RegexOptions.Compiled);

        private static readonly Regex SingleImportRegex = new("^import\\s+?(.+)", RegexOptions.Multiline | RegexOptions.Compiled);

        private static readonly Regex DoubleImportRegex = new("from\\s+?([\\w.]+)\\s+?import\\s+?([\\w, *]+)", RegexOptions.Multiline | RegexOptions.Compiled);

        /// <summary>
        /// Group 1 holds the targets (one or more names joined by commas) and group 3 the
        /// right-hand side. Group 2 is only the repeated ", name" part and is not read.
        /// </summary>
        private static readonly Regex VariableAssignmentRegex = new("^[ \\t]*?(\\w+(\\s*?,\\s*?\\w+)*)\\s*?=\\s*(.+)", RegexOptions.Multiline | RegexOptions.Compiled);

        private static readonly Regex StringRegex = new("^[\"']([^\"']*)[\"']$", RegexOptions.Compiled);

        private static readonly Regex FloatRegex = new("^-?\\d+\\.\\d+$", RegexOptions.Compiled);

        private static readonly Regex IntRegex = new("^-?\\d+$", RegexOptions.Compiled);

        private static readonly Regex ListRegex = new("^\\[.*\\]$", RegexOptions.Compiled);

        private static readonly Regex DictionaryRegex = new("^{.*}$", RegexOptions.Compiled);

        /// <summary>
        /// Static, but filled by the instance constructor. Order matters: the first matching
        /// pattern wins, and its value is a literal Python can evaluate to a sample object of that
        /// type.
        /// </summary>
        private static List<Tuple<Regex, string>> TypeMatches;

        private readonly HashSet<string> assemblyPaths;

        private readonly Dictionary<string, int> exceptionCounter;

        /// <summary>
        /// The named scopes created so far (pythonnet 3 has no global scope manager).
        /// </summary>
        private readonly Dictionary<string, PyModule> namedScopes = new Dictionary<string, PyModule>();

        private readonly Dictionary<string, CompletionData[]> implicitModules;

        /// <summary>
        /// Made unique per instance by the constructor appending a GUID, so this scope never shares
        /// a name with another one in PyScopeManager.Global.
        /// </summary>
        private readonly string scopeName = "global";

        /// <summary>
        /// Rebuilt from the editor text on every completion request. Maps a variable name to a
        /// Python expression whose value has that variable's type.
        /// </summary>
        private Dictionary<string, string> guessedObjects;

        /// <summary>
        /// Volatile because Terminate and the awaiting caller read it from threads other than the
        /// one running Python.
        /// </summary>
        private volatile bool isExecuting;

        /// <summary>
        /// ulong.MaxValue means no script is running. Terminate only interrupts when the value
        /// differs from it.
        /// </summary>
        private ulong pythonThreadId = ulong.MaxValue;

        /// <summary>
        /// Cached init-script text. It stays null if the resource is missing, so the lookup is
        /// retried on the next call.
        /// </summary>
        private string initScopeScript;

        /// <summary>
        /// The long-lived scope shared by completion, imports and Execute. It is created on first
        /// use while the GIL is held.
        /// </summary>
        private PyModule pythonScope;

        private PythonNETEngineManager()
        {
            this.guessedObjects = new Dictionary<string, string>();
            this.implicitModules = new Dictionary<string, CompletionData[]>();
            this.assemblyPaths = new HashSet<string>();
            this.exceptionCounter = new Dictionary<string, int>();
            // e.g. "global" followed by a GUID string.
            this.scopeName += Guid.NewGuid().ToString();
            // Makes the query "None" return an empty completion list instead of inspecting the
            // None object.
            this.implicitModules["None"] = Array.Empty<CompletionData>();

            TypeMatches = new List<Tuple<Regex, string>>
            {
                Tuple.Create(StringRegex, "\"\""),
                Tuple.Create(FloatRegex, "0.0"),
                Tuple.Create(IntRegex, "0"),
                Tuple.Create(ListRegex, "[]"),
                Tuple.Create(DictionaryRegex, "{}"),
            };
        }

        public event EventHandler<PythonStdoutEventArgs> PythonStdout;

        public event EventHandler<PythonOsSystemEventArgs> PythonOsSystem;

        /// <summary>
        /// Gets the main python manager instance.
        /// </summary>
        public static PythonNETEngineManager Instance { get; } = new();

        /// <summary>
        /// Gets a value indicating whether the engine manager is currently executing an operation.
        /// </summary>
        public bool IsExecuting => this.isExecuting;

        /// <summary>
        /// Gets or sets the <see cref="IScriptConsole" /> to send output to / receive input from
        /// when the user is interacting with a Python console.
        /// </summary>
        public IScriptConsole ScriptConsole { get; set; }

        /// <summary>
        /// Takes the leading identifier, e.g. "foo.bar()" gives "foo" and "(x)" gives an empty
        /// string.
        /// </summary>
        private static string GetPossessiveLine(string evalString)
        {
            var match = FirstElementRegex.Match(evalString);
            return match.Success ? match.Value : string.Empty;
        }

        /// <summary>
        /// Dots inside docstrings would otherwise be read as member access by the completion
        /// parsing.
        /// </summary>
        private static string RemoveCommentChunks(string code)
        {
            var separators = TripleQuoteRegex.Split(code);
            return string.Join(string.Empty, separators);
        }

        /// <summary>
        /// Splits on ';' as well as newlines, so "import clr; clr.AddReference('X')" yields the
        /// reference call as its own entry.
        /// </summary>
        private static List<string> GetImportStatements(string code)
        {
            var assemblyImports = new List<string>();

            var codeLines = code.Split(new[] { '\n', ';' });
            foreach (var line in codeLines)
            {
                // Search for imports in the code and save them to separate list
                if (line.Contains("clr.AddReference"))
                {
                    assemblyImports.Add(line.Trim());
                }
            }

            return assemblyImports;
        }

        /// <summary>
        /// Strips the dots at both ends first, so "a, b.c." gives "b.c" rather than an empty match.
        /// </summary>
        private static string GetLastFromTupleString(string tupleString)
        {
            return EvalStringRegex.Match(tupleString.Trim('.').Trim()).Value;
        }

        /// <summary>
        /// Compiles in eval mode first so that expressions return their value. Statements fail that
        /// compile and are rerun in file mode, which returns None.
        /// </summary>
        private static PyObject ExecuteCode(PyModule scope, string pythonCode)
        {
            PyObject code;
            try
            {
                code = PythonEngine.Compile(pythonCode, string.Empty, RunFlagType.Eval);
            }
            catch
            {
                code = PythonEngine.Compile(pythonCode, string.Empty, RunFlagType.File);
            }

            return scope.Execute(code);
        }

        /// <summary>
        /// Initializes the python environment, if it is not already initialized.
        /// </summary>
        private static void Initialize()
        {
            // The engine is process-wide and initialized only once. Every path that runs Python
            // goes through here first.
            if (!PythonEngine.IsInitialized)
            {
                var pythonPaths = new List<string>();

                PythonNETUtilities.AddPythonLibraries(pythonPaths);

                if (pythonPaths.Count > 0)
                {
                    var pythonLibrary = pythonPaths[0];
                    if (!string.IsNullOrWhiteSpace(pythonLibrary))
                    {
                        // Must be set before PythonEngine.Initialize. Python.NET loads the DLL
                        // from this path at that point.
                        Runtime.PythonDLL = Path.Combine(pythonLibrary, PythonVersionDll);

                        Environment.SetEnvironmentVariable(
                            PythonHomeEnvironmentVariable,
                            pythonLibrary,
                            EnvironmentVariableTarget.Process);
                    }
                }

                var path = Environment.GetEnvironmentVariable(
                    PythonPathEnvironmentVariable,
                    EnvironmentVariableTarget.Process);

                // Keeps the existing PYTHONPATH in front, e.g. "C:\x" plus paths A and B gives
                // "C:\x;A;B".
                path = !string.IsNullOrEmpty(path) ? path + ";" : string.Empty;
                path += string.Join(";", pythonPaths);

                Environment.SetEnvironmentVariable(
                    PythonPathEnvironmentVariable,
                    path,
                    EnvironmentVariableTarget.Process);

                // Without a bundled runtime the interpreter's own path (e.g. Debian's libpython3,
                // named by PYTHONNET_PYDLL) is kept: it is only computed at initialization.
                if (pythonPaths.Count > 0)
                    PythonEngine.PythonPath += ";" + Environment.GetEnvironmentVariable(
                                                   PythonPathEnvironmentVariable,
                                                   EnvironmentVariableTarget.Process);

                // The lines above must run before this call, because the home folder, DLL and path
                // are read at initialization.
                PythonEngine.Initialize();
                // The scopes import spinfirecontext to hold their context variables: a module of
                // this process, not a file.
                PythonEngine.Exec("import sys, types\nsys.modules['" + SpinFireContextVariableName + "'] = types.ModuleType('" + SpinFireContextVariableName + "')");
                // Without releasing the GIL here, the initializing thread would keep it, and later
                // calls from other threads would block in Py.GIL.
                PythonEngine.BeginAllowThreads(); // release the global lock
            }
        }

        /// <summary>
        /// Adds SpinFire specific variables to a provided <see cref="PyModule" />.
        /// </summary>
        /// <param name="scope">The scope on which to add variables.</param>
        /// <param name="spinfireContextVariablesByName">Additional variable to add.</param>
        private static void AddSpinFireVariables(
            PyModule scope,
            Dictionary<string, object> spinfireContextVariablesByName)
        {
            // Abort if passed values are null.
            if (spinfireContextVariablesByName == null)
            {
                // With a null dictionary the spinfirecontext module is not imported, so an
                // existing scope keeps its current values.
                return;
            }

            try
            {
                // Import spinfirecontext
                dynamic spinfirecontext = scope.Import(SpinFireContextVariableName, SpinFireContextVariableName);

                // Assign all given variables.
                foreach (KeyValuePair<string, object> spinfireContextVariable in spinfireContextVariablesByName)
                {
                    // Each entry becomes an attribute of the spinfirecontext module, e.g.
                    // spinfirecontext.Model. Any failure skips the remaining entries silently.
                    spinfirecontext.SetAttr(spinfireContextVariable.Key.ToPython(), spinfireContextVariable.Value.ToPython());
                }
            }
            catch (Exception)
            {
                // Ignore errors.
            }
        }

        /// <summary>
        /// Searches for explicit type in a code's lines snippets with a regular expression.
        /// </summary>
        /// <param name="code">The Python code to search.</param>
        /// <returns>Dictionary of variable names and their respective types.</returns>
        private static Dictionary<string, string> GuessObjectsFromCode(string code)
        {
            // A dictionary to store all possible variables that may come up.
            var variableTypes = new Dictionary<string, string>();

            foreach (Match assignmentMatch in VariableAssignmentRegex.Matches(code))
            {
                // Put all assignees in a list.
                var inlineAssignees = assignmentMatch.Groups[1].Value.Trim();

                // Collect the assigners in a list.
                var inlineAssigners = assignmentMatch.Groups[3].Value.Trim();

                // Check if the last character is not a opening bracket.
                if (ObjectPossessiveSubdividers.Contains(inlineAssigners.Last()))
                {
                    // This is a multi part statement and we can't guess the type from that.
                    continue;
                }

                // Multiple targets are paired with values by position.
                var assignees = inlineAssignees
                    .Split(',')
                    .Select(a => a.Trim())
                    .ToArray();

                var assigners = inlineAssigners
                    .Split(',')
                    .Select(a => a.Trim())
                    .ToArray();

                // check if assigners has enough assignees
                if (assigners.Length < assignees.Length)
                {
                    // Skip this match
                    continue;
                }

                // Check if only one object is given or multiple are assigned as return of a method call
                if (assignees.Length == 1 && assigners.Length > 1)
                {
                    // Concat the assigners to prevent wrong results for function calls as assigners
                    assigners = new[] { inlineAssigners };
                }

                // Unequal counts are left here when there are more values than targets, e.g. "a, b
                // = 1, 2, 3". These are skipped.
                if (assignees.Length != assigners.Length)
                {
                    continue;
                }

                for (var i = 0; i < assignees.Length; i++)
                {
                    var assignee = assignees[i];
                    var assigner = assigners[i];

                    // Check if a regexp matches the assigner and if we can safely guess its type.
                    var foundTypeMatch = false;
                    foreach (var typeMatch in TypeMatches)
                    {
                        if (typeMatch.Item1.IsMatch(assigner))
                        {
                            variableTypes[assignee] = typeMatch.Item2;
                            foundTypeMatch = true;
                            break;
                        }
                    }

                    // If no type match was found before, seek for explicit variable assignment.
                    if (!foundTypeMatch)
                    {
                        // Falls back to the leading name of the value. A type found earlier in
                        // this pass is reused, otherwise a runtime type query is built for it.
                        var assignerVar = GetPossessiveLine(assigners[i]);
                        if (!string.IsNullOrEmpty(assignerVar))
                        {
                            if (!variableTypes.TryGetValue(assignerVar, out var assignerType))
                            {
                                // Find the type of the variable
                                assignerType = TypeQueryString(assignerVar);
                            }

                            if (!string.IsNullOrWhiteSpace(assignerType))
                            {
                                variableTypes[assignee] = assignerType;
                            }
                        }
                    }
                }
            }

            return variableTypes;
        }

        /// <summary>
        /// Extract "from" and "import" declarations in the Python code so that
        /// the imported items can be examined for autocomplete.
        /// </summary>
        /// <param name="code">Python code to analyse.</param>
        /// <returns>A list of tuples of module path (optional), an imported item and an alias for this imported item (optional).</returns>
        private static List<Tuple<string, string, string>> GetDoubleImportStatements(string code)
        {
            // Regex that gets us the following:
            //
            // <case 1.1> import AAA.BBB.CCC as DDD\nimport jjj.kkk\nimport jjj.*\nimport sys
            //            ^^^^^^^
            // <case 1.2> from EEE.FFF import AAA.BBB.CCC as DDD\n...\nfrom eee.fff import *\nimport sys
            //            ^^^^^^^^
            // <case 1.3> import AAA.BBB.CCC\nimport AAA.BBB.CCC as CCC (in case the string is terminated early and the code is partial).
            //            ^^^^^^^

            // All lines that start with "import" are returned in group 1.
            var singleImportRegex = SingleImportRegex;

            var import = new List<Tuple<string, string, string>>();

            foreach (Match singleImportMatch in singleImportRegex.Matches(code))
            {
                var singleImportAssignments = new List<string>();

                // if we are in case 1.3 where the match ends with a '.', parse the last part of the line.
                if (singleImportMatch.Value.EndsWith("."))
                {
                    // This loop runs once per regex group (the whole match and group 1). Both
                    // passes parse the same value, so the same name is added twice.
                    foreach (Group singleImportGroup in singleImportMatch.Groups)
                    {
                        var toParse = singleImportMatch
                            .Value.Replace("\t", "   ")
                            .Replace("\n", " ")
                            .Replace("\r", " ");
                        var lastSpaceIndex = toParse.LastIndexOf(' ');
                        var lastEqualsIndex = toParse.LastIndexOf('=');

                        var assignee = toParse.Substring(Math.Max(lastSpaceIndex, lastEqualsIndex) + 1);
                        foreach (var assignment in assignee.Trim('.').Trim('(').Trim().Split(',').Select(a => a.Trim()).ToArray())
                        {
                            singleImportAssignments.Add(assignment);
                        }
                    }
                }
                else
                {
                    singleImportAssignments = singleImportMatch.Groups[1].Value.Trim().Split(',').Select(a => a.Trim()).ToList();
                }

                // <case 1.1 and 1.2> Split everything on comma in the value pair.
                foreach (var singleImportAssignment in singleImportAssignments)
                {
                    // Splits on the first " as " only, e.g. "numpy as np" gives the item "numpy"
                    // and the alias "np".
                    var split = singleImportAssignment.Split(new[] { " as " }, 2, StringSplitOptions.RemoveEmptyEntries);

                    var item = split[0];
                    var alias = split.Length > 1 ? split[1] : null;

                    import.Add(new Tuple<string, string, string>(null, item, alias));
                }
            }

            // Regex that gets us the following:
            // from XXX(.YYY)* import ZZZ + variations (see comments in code below)
            var doubleImportRegex = DoubleImportRegex;
            // This regex is not anchored to the line start, so a "from ... import" also matches
            // when it follows other text on the same line.
            foreach (Match doubleImportMatch in doubleImportRegex.Matches(code))
            {
                var module = doubleImportMatch.Groups[1].Value;

                // <case 1.1 and 1.2> Split everything on comma in the value pair.
                var assignments = doubleImportMatch.Groups[2].Value.Trim().Split(',').Select(a => a.Trim()).ToList();
                foreach (var assignment in assignments)
                {
                    // Split again on 'as' to get the alias.
                    var split = assignment.Split(new[] { " as " }, 2, StringSplitOptions.RemoveEmptyEntries);

                    var item = split[0];
                    var alias = split.Length > 1 ? split[1] : null;

                    import.Add(new Tuple<string, string, string>(module, item, alias));
                }
            }

            return import;
        }

        /// <summary>
        /// Extracts all available members (properties, methods, namespaces, etc) from a Python object.
        /// </summary>
        /// <param name="evaluatedObject">Queried object.</param>
        /// <param name="lastObject">The base object that has generated the result, used for autocomplete insertion.</param>
        /// <returns>Compiled results.</returns>
        private static CompletionData[] ExtractMembers(PyObject evaluatedObject, string lastObject)
        {
            var result = new List<CompletionData>();

            foreach (PyObject item in evaluatedObject.Dir())
            {
                var itemName = item?.ToString();

                // A member whose attribute read throws is left out. One such member does not stop
                // the rest from being listed.
                try
                {
                    if (!PythonNETUtilities.IsMemberAllowedForAutocompleteByName(itemName))
                    {
                        continue;
                    }

                    // Sometimes the dir() function returns duplicates.
                    if (result.Any(a => a.Text == itemName))
                    {
                        continue;
                    }

                    var type = CompletionData.CompletionType.Property;
                    var attr = evaluatedObject.GetAttr(item).ToString();
                    if (attr.Contains("module '"))
                    {
                        type = CompletionData.CompletionType.Module;
                    }
                    else if (attr.Contains("class '"))
                    {
                        type = CompletionData.CompletionType.Type;
                    }
                    else if (attr.Contains("method") || attr.Contains("function"))
                    {
                        type = CompletionData.CompletionType.Method;
                    }

                    // Add item to list.
                    result.Add(new CompletionData(itemName, lastObject, false, type));
                }
                catch (Exception)
                {
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Prepares a new Python execution scope for use by the SpinFire console.
        /// </summary>
        /// <param name="scopeName">The name of the scope to create or retrieve.</param>
        /// <param name="addSpinFireVariables">Whether a newly created scope is prepared with SpinFire variables.</param>
        /// <param name="scopeIsNew">Whether the scope is a new scope or just retrieved.</param>
        /// <param name="spinfireContextVariablesByName">Dictionary holding SpinFire accessible variables.</param>
        /// <returns>A Python scope.</returns>
        private PyModule CreateScope(string scopeName, bool addSpinFireVariables, out bool scopeIsNew, Dictionary<string, object> spinfireContextVariablesByName = null)
        {
            PyModule scope;
            if (scopeName is null)
            {
                scopeIsNew = true;
                scope = Py.CreateScope();

                if (addSpinFireVariables)
                {
                    this.PrepareScope(scope, spinfireContextVariablesByName);
                }
            }
            else
            {
                scopeIsNew = false;
                if (!this.namedScopes.TryGetValue(scopeName, out scope))
                {
                    scope = this.namedScopes[scopeName] = Py.CreateScope(scopeName);

                    if (addSpinFireVariables)
                    {
                        this.PrepareScope(scope, spinfireContextVariablesByName);
                    }
                }
                else if (addSpinFireVariables)
                {
                    // An existing scope may be used by another document's console: it (and the
                    // shared spinfirecontext module) takes the caller's context again.
                    AddSpinFireVariables(scope, spinfireContextVariablesByName);
                }
            }

            // Make sure CLR module is imported.
            scope.Exec(
                @"
import clr
clr.setPreload(True)
");

            return scope;
        }

        private void PrepareScope(PyModule scope, Dictionary<string, object> spinfireContextVariablesByName)
        {
            // The context variables and callbacks are set first so that the init script below can
            // use them.
            AddSpinFireVariables(scope, spinfireContextVariablesByName);

            Action<string> printAction = this.PythonShowText;
            scope.Set(SpinFirePrintVariableName, printAction.ToPython());

            Action<string> osSystemAction = this.PythonRunOsSystem;
            scope.Set(SpinFireOsSystemVariableName, osSystemAction.ToPython());

            Func<string, string> inputFunction = this.PythonInput;
            scope.Set(SpinFireInputVariableName, inputFunction.ToPython());

            var initScopeScriptFileContents = this.GetInitScopeScript();

            if (!string.IsNullOrWhiteSpace(initScopeScriptFileContents))
            {
                scope.Exec(initScopeScriptFileContents);
            }
        }

        /// <summary>
        /// The shared interactive scope is created without SpinFire variables or the init script.
        /// </summary>
        private PyModule CreateScope()
        {
            return this.CreateScope(this.scopeName, false, out _);
        }

        /// <summary>
        /// Helper methods for extracting hardcoded python environment initializing scripts.
        /// </summary>
        /// <returns>Content of the file as string.</returns>
        private string GetInitScopeScript()
        {
            if (this.initScopeScript != null) return this.initScopeScript;
            
            // Ownership of the stream passes to the reader. Setting it to null keeps the finally
            // block from disposing it a second time, and the finally block still disposes it if
            // the reader is never created.
            Stream stream = null;
            try
            {
                stream = Assembly.GetAssembly(typeof(PythonNETEngineManager))
                    .GetManifestResourceStream(
                        "SpinFire.Scripting.Resources.PythonNET.Scripts.InitScope.py");
                if (stream != null)
                {
                    using (var reader = new StreamReader(stream))
                    {
                        // Prevent second stream from being disposed
                        stream = null;

                        this.initScopeScript = reader.ReadToEnd();
                    }
                }
            }
            finally
            {
                stream?.Dispose();
            }
            
            return this.initScopeScript;
        }

        /// <summary>
        /// Stores the Python thread ID of the currently-running thread in
        /// this.pythonThreadId and creates the interactive scope in
        /// this.pythonScope if it does not exist yet. The thread ID is needed
        /// to interrupt whatever script is currently executing.
        /// </summary>
        private void PrepareInteractiveScope()
        {
            // Must be read on the thread that holds the GIL and runs the code, because Terminate
            // interrupts this exact thread.
            this.pythonThreadId = PythonEngine.GetPythonThreadID();

            if (this.pythonScope is null)
            {
                this.pythonScope = this.CreateScope();
            }
        }

        private void SignalPythonExecutionComplete()
        {
            // Resetting the id to the sentinel stops a late Terminate from interrupting an
            // unrelated later run.
            this.isExecuting = false;
            this.pythonThreadId = ulong.MaxValue;
        }

        /// <summary>
        /// For "x" this builds an expression that evaluates to the CLR type of x when x is defined
        /// and is a Python type, and to None otherwise. The name check avoids a NameError.
        /// </summary>
        private static string TypeQueryString(string variable)
        {
            return $"clr.GetClrType({variable}) if (\"{variable}\" in locals() or \"{variable}\" in __builtins__) and isinstance({variable}, type) else None";
        }

        /// <summary>
        /// Only namespaces, fields, properties and types are listed. Other tracker kinds are left
        /// out.
        /// </summary>
        private static IEnumerable<Tuple<string, string, bool, CompletionData.CompletionType>> GetNodeMembers(object namespaceObject, string objectName)
        {
            var result = new List<Tuple<string, string, bool, CompletionData.CompletionType>>();

            foreach (KeyValuePair<string, object> member in namespaceObject as NamespaceTracker)
            {
                if (member.Value is NamespaceTracker)
                {
                    result.Add(Tuple.Create(member.Key, objectName, false, CompletionData.CompletionType.Module));
                }
                else if (member.Value is FieldTracker)
                {
                    result.Add(Tuple.Create(member.Key, objectName, false, CompletionData.CompletionType.Field));
                }
                else if (member.Value is PropertyTracker)
                {
                    result.Add(Tuple.Create(member.Key, objectName, false, CompletionData.CompletionType.Property));
                }
                else if (member.Value is TypeTracker)
                {
                    result.Add(Tuple.Create(member.Key, objectName, false, CompletionData.CompletionType.Type));
                }
            }

            return result;
        }

        /// <summary>
        /// Walks a dotted path through nested namespaces, e.g. "A.B.C" looks up A, then B inside
        /// it, then C. It returns null as soon as a part is missing or is not a namespace.
        /// </summary>
        private object GetExtensionName(string name, object o)
        {
            if (!(o is NamespaceTracker n))
            {
                throw new ArgumentException("Parameter n must be of type NameSpaceTracker.");
            }

            // Check if this is a single name (without scope operators)
            int index = name.IndexOf('.');
            if (index == -1)
            {
                return n.TryGetValue(name, out object member) ? member : null;
            }

            // Split object and member
            var objectName = name.Substring(0, index);
            var memberName = name.Substring(index + 1);

            if (n.TryGetValue(objectName, out object memberObject)
                && memberObject is NamespaceTracker nthis)
            {
                return this.GetExtensionName(memberName, nthis);
            }

            return null;
        }

        /// <summary>
        /// The return value is non-null only when the query resolves through a NamespaceTracker.
        /// Python results reach the caller only through execResultHandler.
        /// </summary>
        private object ExecuteScript(
            string query,
            Action<object> execResultHandler = null)
        {
            var scopeMarker = query.IndexOf('.');
            
            // A call made while another run is in progress is dropped and returns null. It does
            // not wait.
            if (this.isExecuting) return null;
            this.isExecuting = true;

            try
            {
                Initialize();
                using (Py.GIL())
                {
                    // Save Python ThreadID of the currently running thread in the complete scope. We
                    // need this information to interrupt the Python interpreter.
                    this.PrepareInteractiveScope();

                    // Execute code
                    this.pythonScope.TryGet<object>(query, out var result);
                    // For "obj.member", when the full text is not a scope variable, the prefix is
                    // tried as a namespace first. After that the last part is looked up on its
                    // own, e.g. "member".
                    if (result == null && scopeMarker > -1)
                    {
                        var variable = query.Substring(0, scopeMarker);
                        this.pythonScope.TryGet<object>(variable, out var objectContrainer);
                        if (objectContrainer is NamespaceTracker nt)
                        {
                            var target = query.Substring(scopeMarker + 1);
                            return this.GetExtensionName(target, nt);
                        }

                        var lastIndexOfPoint = query.LastIndexOf('.');
                        var lastTarget = query.Substring(lastIndexOfPoint + 1);
                        this.pythonScope.TryGet<object>(lastTarget, out result);
                    }

                    if (result == null)
                    {
                        // Runs the query as code when no variable matched, so any side effects of
                        // the expression take place in the shared scope.
                        result = ExecuteCode(this.pythonScope, query ?? "");
                    }

                    if (result is not null)
                    {
                        execResultHandler?.Invoke(result);
                    }

                    // Result is passed as a callback to the calling method, not through the actual execution result.
                    return null;
                }
            }
            finally
            {
                // Reset Interrupted status
                this.SignalPythonExecutionComplete();
            }
        }

        /// <summary>
        /// Runs the editor's clr.AddReference and import lines in the shared scope so that imported
        /// names can be completed. Each failed line counts toward MaxImportTryCount.
        /// </summary>
        private void Import(string code)
        {
            if (this.isExecuting)
            {
                return;
            }

            this.isExecuting = true;

            try
            {
                Initialize();

                using (Py.GIL())
                {
                    // Save Python ThreadID of the currently running thread in the complete scope. We
                    // need this information to interrupt the Python interpreter.
                    this.PrepareInteractiveScope();

                    // Import all assemblies that were specified.
                    var assemblyImports = GetImportStatements(code);

                    foreach (var assemblyImport in assemblyImports)
                    {
                        // Read how often this specific import/thing was already tried to be imported with Python.
                        this.exceptionCounter.TryGetValue(assemblyImport, out var importTryCount);

                        // Do not restart imports which failed too often.
                        if (importTryCount > MaxImportTryCount)
                        {
                            continue;
                        }

                        try
                        {
                            // Load only unloaded assemblies except those with a file path
                            var assemblyName = Regex.Match(assemblyImport, "[\"']([^\"']*)[\"']").Groups[1].Value;
                            if (!this.assemblyPaths.Contains(assemblyName))
                            {
                                // Assemblies with file paths always need to be loaded, no matter how many loaded assemblies.
                                if (assemblyImport.Contains("AddReferenceToFileAndPath"))
                                {
                                    this.pythonScope.Exec(assemblyImport);
                                    this.assemblyPaths.Add(assemblyName);
                                    continue;
                                }

                                // Try to import the assembly
                                if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == assemblyName))
                                {
                                    this.pythonScope.Exec(assemblyImport);
                                    this.assemblyPaths.Add(assemblyName);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            this.exceptionCounter[assemblyImport] = importTryCount + 1;
                        }
                    }

                    // Import everything inside the code that is not a simple assembly reference.
                    var importStatements = GetDoubleImportStatements(code);

                    foreach (var importStatement in importStatements)
                    {
                        var module = importStatement.Item1;
                        var item = importStatement.Item2;
                        var alias = importStatement.Item3;

                        var realItem = alias ?? item; // The real identifier in the local scope.

                        // Names already bound in the scope are not imported again. "*" is always
                        // retried because its bound names are unknown.
                        if (realItem != "*" && this.pythonScope.Contains(realItem))
                        {
                            continue;
                        }

                        // Create the statement.
                        var statement = string.Empty;
                        var triesToImportNamespace = 0;

                        try
                        {
                            if (module == null)
                            {
                                // Statement is in the form of "import item" or "import item as alias"
                                statement = alias == null ? "import " + item : "import " + item + " as " + alias;
                            }
                            else
                            {
                                // Statements are in the form of "from module import item as alias" or "from module import *"
                                statement = (item != "*") && (alias != null)
                                    ? "from " + module + " import " + item + " as " + alias
                                    : "from " + module + " import *";
                            }

                            // Read how often this specific import/thing was already tried to be imported with Python.
                            this.exceptionCounter.TryGetValue(statement, out triesToImportNamespace);

                            // Do not restart imports which failed too often.
                            if (triesToImportNamespace > MaxImportTryCount)
                            {
                                continue;
                            }

                            this.pythonScope.Exec(statement);

                            // No need to get the object if wildcard import is used, since we don't know which objects we get.
                            if (item == "*")
                            {
                                continue;
                            }

                            // Extract the object itself from realItem to search all attributes of it later for autocomplete.
                            var obj = ExecuteCode(this.pythonScope, realItem ?? "");
                            if (obj is not null)
                            {
                                this.implicitModules.Add(realItem, ExtractMembers(obj, realItem));
                            }
                        }
                        catch (Exception)
                        {
                            this.exceptionCounter[statement] = triesToImportNamespace + 1;
                        }
                    }
                }
            }
            finally
            {
                // Reset Interrupted status
                this.SignalPythonExecutionComplete();
            }
        }

        private void UpdateGuessedObjects(string code)
        {
            // Clear and re-instantiate a new list of guessed types each time new code is entered.
            this.guessedObjects.Clear();
            // Stale guesses from earlier text must not survive, because the user may have renamed
            // or removed variables.
            this.guessedObjects = GuessObjectsFromCode(code);
        }

        /// <summary>
        /// Tries each source in turn: nested CLR namespaces, cached imported members, runtime type,
        /// guessed type, and finally evaluating the query itself. Later sources run only when
        /// earlier ones gave nothing.
        /// </summary>
        private CompletionData[] GetMembers(string code, string query)
        {
            var result = new List<CompletionData>();

            query = GetLastFromTupleString(query);
            // Numeric literals such as "3" or "1.5" have no members worth completing, so the
            // result is empty.
            if (IntRegex.IsMatch(query) || FloatRegex.IsMatch(query))
            {
                return result.ToArray();
            }

            if (code.Contains("\"\"\""))
            {
                // Comments containing ''.'' might break the code completion, so we remove them
                code = RemoveCommentChunks(code);
            }

            // Import and Execute below each set isExecuting and clear it again. Because they run
            // one after another, the guard does not block them here.
            this.Import(code);

            // Save potentially guessed objects, needed for autocomplete.
            this.UpdateGuessedObjects(code);

            foreach (var nestedNamespace in PythonNETUtilities.GetNestedNamespaces(query))
            {
                result.Add(new CompletionData(nestedNamespace, query, false, CompletionData.CompletionType.Module));
            }

            // Get each implicit module from outside the namespace tracker by the "implicit_modules" dictionary.
            if (this.implicitModules.TryGetValue(query, out var listOfImplicitModules))
            {
                result.AddRange(listOfImplicitModules);
            }
            else
            {
                // Python.NET hack to get an actual python/.NET types
                object typeQuery = null;
                try
                {
                    var typeQueryString = TypeQueryString(query);
                    // Execute returns null when Python gives None, i.e. when the query is not a
                    // Python type. That falls through to the guessed type.
                    typeQuery = this.Execute<object>(
                        typeQueryString,
                        null,
                        o => 
                        {
                            if (o is PyObject pyo)
                            {
                                result.AddRange(ExtractMembers(pyo, query));
                            }
                        });
                }
                catch (Exception)
                {
                }

                // If the query is not a type, try the guessed type of the object
                if (typeQuery == null && this.guessedObjects.TryGetValue(query, out var guessedType))
                {
                    try
                    {
                        // Scan through with the actual type if guessed object is an assigner
                        typeQuery = this.Execute<object>(guessedType, null, o =>
                        {
                            if (o is PyObject pyo)
                            {
                                result.AddRange(ExtractMembers(pyo, query));
                            }
                        });
                    }
                    catch (Exception)
                    {
                    }
                }

                if (typeQuery == null)
                {
                    try
                    {
                        // Look for every namespace possible
                        if (this.ExecuteScript(query, o =>
                            {
                                if (o is PyObject pyo)
                                {
                                    result.AddRange(ExtractMembers(pyo, query));
                                }
                            }) is NamespaceTracker namespaceTracker)
                        {
                            result.AddRange(GetNodeMembers(namespaceTracker, query).Select(a => new CompletionData(a.Item1, a.Item2, a.Item3, a.Item4)));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Sorted so that entries from the different sources appear in one alphabetical list.
            return result.OrderBy(a => a.Text).ToArray();
        }

        private T0 Execute<T0>(
            string source,
            Dictionary<string, object> spinfireContextVariablesByName = null,
            Action<object> execResultHandler = null)
        {
            T0 result = default(T0);

            if (this.isExecuting)
            {
                return result;
            }

            this.isExecuting = true;
            try
            {
                Initialize();

                using (Py.GIL())
                {
                    // Save Python ThreadID of the currently running thread in the complete scope. We
                    // need this information to interrupt the Python interpreter.
                    this.PrepareInteractiveScope();

                    AddSpinFireVariables(this.pythonScope, spinfireContextVariablesByName);

                    var pythonResult = this.pythonScope.Eval(source);

                    // Compares the string form, so any result whose str() is "None" is also
                    // treated as no result.
                    if (pythonResult?.ToString() == "None")
                    {
                        // A Python None result is treated as no result.
                        pythonResult = null;
                    }

                    result = default;
                    if (pythonResult != null)
                    {
                        // The handler sees the raw PyObject before the conversion to T0. A failing
                        // conversion throws after the handler has already run.
                        execResultHandler?.Invoke(pythonResult);
                        result = pythonResult.As<T0>();
                    }

                    return result;
                }
            }
            finally
            {
                this.SignalPythonExecutionComplete();
            }
        }

        /// <summary>
        /// Gets SpinFire scriptManager from python object sfContext.
        /// </summary>
        /// <returns>SpinFire scriptManager.</returns>
        public static IScriptContextManager GetScriptManager(PyObject sfContext)
        {
            return sfContext.GetAttr("ScriptManager").AsManagedObject(typeof(IScriptContextManager)) as IScriptContextManager;
        }

        /// <summary>
        /// Sets SpinFire scriptManager from python object sfContext.
        /// </summary>
        public static void UpdateScriptManager(PyObject sfContext, IScriptContextManager scriptManager)
        {
            // The old manager is read and disposed before the new one is set, both under the GIL.
            // Only an ExternalViewerScriptContextManager is disposed.
            using (Py.GIL())
            {
                (GetScriptManager(sfContext) as ExternalViewerScriptContextManager)?.Dispose();
                sfContext.SetAttr("ScriptManager", scriptManager.ToPython());
            }
        }

        /// <summary>
        /// Executes Python Code.
        /// </summary>
        public async Task<T> ExecuteCode<T>(
            string code, 
            Dictionary<string, object> spinfireContextVariablesByName,
            string lastLine = null,
            string scopeName = null,
            Action<object> execResultHandler = null)
        {
            var result = default(T);

            Action<PyModule> executeAction = (pyScope) =>
            {
                if (!string.IsNullOrWhiteSpace(lastLine))
                {
                    // lastLine is evaluated separately afterwards, so it should not repeat
                    // statements with side effects from the code.
                    pyScope.Exec(code);
                    var lastLinePyObject = ExecuteCode(pyScope, lastLine);

                    if (lastLinePyObject is not null)
                    {
                        execResultHandler?.Invoke(lastLinePyObject);
                        result = lastLinePyObject.As<T>();
                    }
                }
                else
                {
                    var lastLinePyObject = ExecuteCode(pyScope, code);

                    if (lastLinePyObject is not null)
                    {
                        execResultHandler?.Invoke(lastLinePyObject);
                        result = lastLinePyObject.As<T>();
                    }
                }
            };

            await Task.Run(() =>
                {
                    // This check runs on a thread-pool thread, so two calls can both see the flag
                    // as false before either sets it.
                    if (this.isExecuting)
                    {
                        return;
                    }

                    this.isExecuting = true;

                    try
                    {
                        Initialize();

                        using (Py.GIL())
                        {
                            // Save Python ThreadID of the currently running thread in the complete scope.  We
                            // need this information to interrupt the Python interpreter.
                            this.PrepareInteractiveScope();

                            bool scopeIsNew = false;
                            var pyScope = default(PyModule);
                            try
                            {
                                // The GIL is already held here, as required for Python work. The
                                // interactive scope is prepared even when a separate scope is
                                // used.
                                pyScope = this.CreateScope(scopeName, true, out scopeIsNew, spinfireContextVariablesByName);
                                executeAction(pyScope);
                            }
                            finally
                            {
                                // Only temporary scopes (scopeName null) are torn down: their
                                // script manager is disposed first and the shared spinfirecontext
                                // module is given back its default manager, then the scope goes.
                                // Named scopes keep their state between calls.
                                if (scopeIsNew && pyScope is not null)
                                {
                                    PyObject spinfirecontext = pyScope.Import(SpinFireContextVariableName, SpinFireContextVariableName);
                                    UpdateScriptManager(spinfirecontext, spinfirecontext.GetAttr(ScriptVariablesProvider.DefaultScriptManagerName).As<IScriptContextManager>());
                                    pyScope.Dispose();
                                }
                            }
                        }
                    }
                    finally
                    {
                        this.SignalPythonExecutionComplete();
                    }
                });
            return result;
        }

        /// <summary>
        /// Retrieves Python autocomplete information for the given code and name.
        /// </summary>
        /// <param name="code">Code to evaluate.</param>
        /// <param name="name">Stub to extract member from.</param>
        /// <returns>List of CompletionData.</returns>
        public CompletionData[] GetMemberNames(string code, string name, Dictionary<string, object> spinfireContextVariablesByName)
        {
            // The queried name is appended as a final line so that import and type guessing also
            // see it.
            return this.GetMembers(code + Environment.NewLine + name, name);
        }

        /// <summary>
        /// Retrieves Python autocomplete information for the given code and name.
        /// </summary>
        /// <param name="stub">Stub used to retrieve description.</param>
        /// <param name="item">Item in stub which requires documentation.</param>
        /// <param name="isInstance">If True, documentation is retrieved for a class instance, instead of a class.</param>
        /// <param name="spinfireContextVariablesByName">Dictionary of variables to add to the script.</param>
        /// <returns>Documentation string for the specified item, if any.</returns>
        public string GetDescription(string stub, string item, bool isInstance, Dictionary<string, object> spinfireContextVariablesByName)
        {
            // For stub "x" and item "y", isInstance gives "type(x).y.__doc__", otherwise
            // "x.y.__doc__".
            string code = isInstance
                ? "type(" + stub + ")." + item + ".__doc__"
                : stub + "." + item + ".__doc__";

            return this.Execute<string>(code, spinfireContextVariablesByName);
        }

        /// <summary>
        /// Terminates execution in Python.  Used by the console to allow the user to halt
        /// execution of an infinite loop.
        /// </summary>
        public void Terminate()
        {
            // Called from a thread other than the Python one. It does nothing when no run is
            // recorded.
            if (this.pythonThreadId != ulong.MaxValue)
            {
                using (Py.GIL())
                {
                    // Interrupt returns the number of threads that received the exception. Zero
                    // means the thread was not found, so the running state is left as it is.
                    if (PythonEngine.Interrupt(this.pythonThreadId) != 0)
                    {
                        this.SignalPythonExecutionComplete();
                    }
                }
            }
        }

        private void PythonShowText(string text)
        {
            this.PythonStdout?.Invoke(this, new PythonStdoutEventArgs(text));
        }

        private void PythonRunOsSystem(string text)
        {
            this.PythonOsSystem?.Invoke(this, new PythonOsSystemEventArgs(text));
        }

        private string PythonInput(string prompt)
        {
            // Blocks the Python thread, which still holds the GIL, until the console returns a
            // line. Returns null when no console is set.
            return this.ScriptConsole?.GetInput(prompt).Result;
        }
    }
}
