/*
 * Supplies the Python console's completion window with member lists and descriptions by querying
 * the script engine manager on code cleaned by PythonNETUtilities. A volatile flag is raised while
 * the engine is being queried, and IsAutocompletionInProgress lets other threads read it. Engine
 * failures are swallowed, so callers get an empty list or an empty description instead of an
 * exception. A static reflection helper builds completion entries for a .NET type, giving methods
 * precedence over properties and fields of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Scripting;
using Python.Runtime;
using PythonNETCompletionWindow = SpinFire.Controls.PythonNETCompletionWindow;
using SpinFire.Controls.PythonNETConsole;
using SpinFire.Controls.Utilities;

internal class PythonNETAutocompletionProvider : PythonNETCompletionWindow.ICompletionDataProvider
{
    private readonly IScriptEngineManager _scriptEngine;
    private volatile Boolean _scriptIsExecuted;
    
    public Boolean IsAutocompletionInProgress
    {
        get
        {
            return _scriptIsExecuted;
        }
    }

    /// <summary>
    /// Adds methods first, then properties, then fields, and skips any name already present. As a
    /// result, an overloaded method appears once, and a property that shares a method's name is
    /// dropped. Only method names go through the PythonNETUtilities filter. The SortedList keys
    /// order entries by the default string comparer; for example, Run, Name and Add come out as
    /// Add, Name, Run.
    /// </summary>
    private static List<PythonNETCompletionWindow.CompletionData> GenerateCompletionDataForScriptObject(Type type, String pythonName)
    {
        // Use sorted list to avoid adding fields/properties with same name.
        var currentMemberNames = new SortedList<String, PythonNETCompletionWindow.CompletionData.CompletionType>();

        // Add methods.
        var methods = type.GetMethods();
        foreach (var method in methods)
        {
            if (method.IsPublic && PythonNETUtilities.IsMemberAllowedForAutocompleteByName(method.Name) && !currentMemberNames.ContainsKey(method.Name))
            {
                currentMemberNames.Add(method.Name, PythonNETCompletionWindow.CompletionData.CompletionType.Method);
            }
        }

        // Add properties.
        var properties = type.GetProperties();
        foreach (var property in properties)
        {
            if (!currentMemberNames.ContainsKey(property.Name))
            {
                currentMemberNames.Add(property.Name, PythonNETCompletionWindow.CompletionData.CompletionType.Property);
            }
        }

        // Add fields.
        var fields = type.GetFields();
        foreach (var field in fields)
        {
            if (!currentMemberNames.ContainsKey(field.Name))
            {
                currentMemberNames.Add(field.Name, PythonNETCompletionWindow.CompletionData.CompletionType.Field);
            }
        }

        return currentMemberNames.Select(x => new PythonNETCompletionWindow.CompletionData(x.Key, pythonName, true, x.Value)).ToList() ;
    }

    public PythonNETAutocompletionProvider(IScriptEngineManager scriptEngine)
    {
        _scriptEngine = scriptEngine;
    }

    #region ICompletionDataProvider Members

    /// <summary>
    /// Generates the completion data for dot-notated variable.
    /// </summary>
    /// <param name="code">The code on which members should be identified.</param>
    /// <param name="context">The script context if no python variable is assigned.</param>
    /// <returns>The list of completion data.</returns>
    public List<PythonNETCompletionWindow.CompletionData> GenerateCompletionData(String code, Dictionary<String, Object> context = null)
    {
        // Clear code.
        code = PythonNETUtilities.ClearCode(code);

        var completionData = new List<PythonNETCompletionWindow.CompletionData>();

        // Find the python variable for which we need to list members in the code.
        var pythonName = PythonNETUtilities.GetName(code);

        // With no variable before the dot there is nothing to complete, so the empty list is
        // returned without calling the engine.
        if (String.IsNullOrEmpty(pythonName))
        {
            return completionData;
        }

        // Prepare the code.
        var preparedCode = PythonNETUtilities.PrepareCode(code);

        // The flag stays true while the engine evaluates the code; the finally block lowers it
        // even when the query throws.
        try
        {
            _scriptIsExecuted = true;
            // Add Members for Auto-completion.
            completionData.AddRange(_scriptEngine.GetMemberNames(preparedCode, pythonName, context));
        }
        catch (Exception)
        {
            // Ignore.
        }
        finally
        {
            _scriptIsExecuted = false;
        }

        // Entries are sorted by display text regardless of the order the engine returned them in.
        return completionData.OrderBy(x => x.Text).ToList();
    }

    public void GenerateDescription(String code, String scriptDefinition, String elementExpressionForDescription, Action<String> setDescription, Boolean isFullText, Dictionary<String, Object> context = null)
    {
        String description = String.Empty;

        // With no expression, setDescription is never called, so the caller's current description
        // stays unchanged.
        if (String.IsNullOrEmpty(elementExpressionForDescription))
        {
            return;
        }

        try
        {
            _scriptIsExecuted = true;

            var memberDescription = _scriptEngine.GetDescription(scriptDefinition, elementExpressionForDescription, isFullText, context);

            if (memberDescription != null)
            {
                description = memberDescription;
            }
        }
        catch (ThreadAbortException ex)
        {
            // An abort carrying a KeyboardInterruptException is cancelled with ResetAbort, so the
            // interrupt ends only this lookup and the thread continues. Any other abort is raised
            // again at the end of the catch block.
            var keyboardInterrupt = ex.ExceptionState as KeyboardInterruptException;

            if (keyboardInterrupt != null)
            {
                Thread.ResetAbort();
            }
        }
        catch (Exception)
        {
            // Ignore.
        }

        _scriptIsExecuted = false;

        // Reached after success or after a swallowed exception; the description is empty unless
        // the engine returned non-null text.
        setDescription(description);
    }

    #endregion
}
