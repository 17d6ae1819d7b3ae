# Prepares a script scope. The host has set __spinfireprint__, __spinfireinput__ and
# __spinfireossystem__ in it, and spinfirecontext (ScriptManager, DefaultScriptManager) is imported.
import os
import sys
import clr


class SpinFireOutput(object):
    """Sends what the script prints to the host's console."""

    def write(self, text):
        __spinfireprint__(str(text))

    def flush(self):
        pass


sys.stdout = SpinFireOutput()
sys.stderr = sys.stdout


def input(prompt=""):
    return __spinfireinput__(str(prompt))


def spinfire_os_system(command):
    __spinfireossystem__(str(command))
    return 0


os.system = spinfire_os_system

# The scripting API: extension methods of the script manager, called as
# AssemblyItemUtilities.GetProperties(spinfirecontext.ScriptManager).
clr.AddReference("SpinFire.Scripting.API")
from SpinFire.Scripting.API.Utilities import *
from SpinFire.Scripting.API.Geometry import *
