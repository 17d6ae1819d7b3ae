using System;
using System.Runtime.InteropServices;
using SpinFire.Controls.PInvoke;
using static SpinFire.Controls.PInvoke.Kernel32;

namespace SpinFire.Common.Utilities
{
	/// <summary>
	/// Represents a manager object used to limit all processes created by one process and its children.
	/// </summary>
	public class Job : IDisposable
	{
		/// <summary>
		/// Private attribute to say that this object is disposed.
		/// </summary>
		bool disposed = false;

		/// <summary>
		/// Job handle.
		/// </summary>
		IntPtr handle;

		/// <summary>
		/// Dispose all managed and unmanaged recources.
		/// </summary>
		/// <param name="disposing"><code>false</code> disposes only unmanaged ressources.</param>
		protected virtual void Dispose(bool disposing)
		{
			// Dispose can run more than once; only the first call does any work.
			if (disposed)
				return;

			if (disposing)
				if (handle != IntPtr.Zero)
				{
					// Closing the job handle is what ends the assigned processes, so a Job must
					// stay alive for as long as its children should keep running.
					CloseHandle(handle);
					// Clearing the handle keeps a second close from reaching the same value.
					handle = IntPtr.Zero;
				}

			disposed = true;
		}

		/// <summary>
		/// Assign a new process to a job.
		/// </summary>
		/// <param name="processHandle">Handle to a process.</param>
		/// <returns>Returns the result of the assingment.</returns>
		public bool AddProcess(IntPtr processHandle)
		{
			// Returns false when the process cannot be assigned; after Dispose the handle is zero
			// and the call cannot succeed.
			return AssignProcessToJobObject(handle, processHandle);
		}

		/// <summary>
		/// Call the <see cref="Dispose(bool)"/> method and suppress the finalization of this object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Ctor to begin with a new object while initialize all values from kernel32.
		/// </summary>
		/// <exception cref="Exception">Exception is thrown, when the job information could not be set.</exception>
		public Job()
		{
			handle = CreateJobObject(IntPtr.Zero, null);

			// The basic limits only take effect wrapped in the extended structure, which is the
			// form passed to SetInformationJobObject below.
			JOBOBJECT_BASIC_LIMIT_INFORMATION info = new JOBOBJECT_BASIC_LIMIT_INFORMATION
			{
				LimitFlags = 0x2000
			};

			JOBOBJECT_EXTENDED_LIMIT_INFORMATION extendedInfo = new JOBOBJECT_EXTENDED_LIMIT_INFORMATION
			{
				BasicLimitInformation = info
			};

			int length = Marshal.SizeOf(typeof(JOBOBJECT_EXTENDED_LIMIT_INFORMATION));
			IntPtr extendedInfoPtr = Marshal.AllocHGlobal(length);
			Marshal.StructureToPtr(extendedInfo, extendedInfoPtr, false);

			// The length passed must match the size of the marshalled extended structure.
			if (!SetInformationJobObject(handle, JobObjectInfoType.ExtendedLimitInformation,
				extendedInfoPtr, (uint)length))
				throw new Exception(string.Format("Unable to set information. Error: {0}",
					Marshal.GetLastWin32Error()));
		}

		/// <summary>
		/// Call the <see cref="Dispose(bool)"/> method.
		/// </summary>
		~Job()
		{
			Dispose(false);
		}
	}
}
