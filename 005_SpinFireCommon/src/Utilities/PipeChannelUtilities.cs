/*
 * Runs calls on WCF client channels so that a failure comes back as false or a default result
 * instead of an exception. Each ExecuteSafe variant first checks that the channel is an
 * IClientChannel that is neither closed nor faulted, then runs the caller's delegate. Service
 * faults and other exceptions go to ErrorMessageUtilities, while communication errors are written
 * to the console only in DEBUG builds. ExecuteByChunks measures a list's BinaryFormatter size and
 * sends a large list of strings as a series of one-item calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Threading.Tasks;
using SpinFire.Common.Services;

namespace SpinFire.Common.Utilities
{
    public static class PipeChannelUtilities
    {
        #region Helpers

        /// <summary>
        /// Size limit, in bytes, for the serialized data of one call.
        /// </summary>
        private const Int32 pipeChunkSize = 1024 * 64;

        private static void HandleFaultException(FaultException<ServiceFault> ex)
        {
            ErrorMessageUtilities.ShowErrorMessage(ex.Detail.Message, ex.ToString());
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without DEBUG, so in those
        /// builds a communication error produces no output and the wrapper just returns false.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private static void HandleCommunicationException(CommunicationException exception)
        {
            string errMsg = exception.Message;

            if (exception.InnerException != null)
            {
                errMsg += Environment.NewLine + "Details:" + exception.InnerException.Message;
            }
            Console.WriteLine(errMsg);
        }

        private static void HandleException(Exception exception)
        {
            ErrorMessageUtilities.ShowErrorMessage(exception.Message, exception.ToString());
        }

        /// <summary>
        /// Measures by serializing the whole value into memory once, so the data must be
        /// serializable by BinaryFormatter.
        /// </summary>
        private static Int64 GetSerializedLength<TData>(TData data)
        {
            using (var memoryStream = new MemoryStream())
            {
                var binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, data);
                return memoryStream.Length;
            }
        }

        /// <summary>
        /// Splits each string of a List&lt;string&gt; into pieces of at most 32768 characters,
        /// counting each character as two bytes so that a piece stays within pipeChunkSize; any
        /// other data type returns null. A string of up to 32768 characters stays in one piece. For
        /// example, a 70000-character string yields pieces of 32768, 32768 and 4464 characters, the
        /// last one taking the remainder.
        /// </summary>
        private static IList GetSplittedData<TData>(TData data)
        {
            var dataList = data as List<String>;

            if (dataList == null)
            {
                return null;
            }

            var encoding = 2;
            var chunkSize = pipeChunkSize / encoding;
            var startIndex = 0;
            var splittedData = new List<String>();

            foreach (var part in dataList)
            {
                int length;
                if (part.Length + 1 < chunkSize)
                {
                    splittedData.Add(part);
                    continue;
                }
                do
                {
                    if ((startIndex + chunkSize) > part.Length) // too small
                    {
                        partsAdd(startIndex);
                        break;
                    }

                    partsAdd(startIndex, chunkSize);
                    startIndex += chunkSize;
                } while (startIndex < part.Length);

                // Reset so the next string is split from its start.
                startIndex = 0;

                // A length_ of 0 means "to the end of the string".
                void partsAdd(int startIdx, int length_ = 0)
                {
                    length = length_ == 0 ? part.Length - startIdx : length_;
                    splittedData.Add(part.Substring(startIdx, length));
                }
            }

            return splittedData;
        }

        #endregion

        #region Base Extensions

        /// <summary>
        /// Sends the data in one call when its serialized size is under pipeChunkSize. Otherwise a
        /// List&lt;string&gt; is split, and each piece, whole string or fragment, is sent in its
        /// own call as a one-element list, so a split string arrives as consecutive calls. Sending
        /// stops and returns false at the first call that returns false, and each call blocks on
        /// its task's Result.
        /// </summary>
        public static Boolean ExecuteByChunks<TPipeChannel, TData>(
            this TPipeChannel pipeChannel, Func<TPipeChannel, List<TData>, Task<bool>> taskFunc,
            List<TData> data)
            where TPipeChannel : class
        {
            if (GetSerializedLength(data) < pipeChunkSize)
            {
                return taskFunc(pipeChannel, data).Result;
            }

            var data1 = GetSplittedData(data);
            // A large list that is not List<string> cannot be split and is sent in one call.
            if (data1 == null)
            {
                return taskFunc(pipeChannel, data).Result;
            }
            if (data1 != null)
            {
                foreach (var part in data1)
                {
                    // The cast holds because GetSplittedData returns a list only when the data is
                    // a List<string>, which makes TData string.
                    if (!taskFunc(pipeChannel, new List<TData> { (TData)part }).Result)
                        return false;
                }
            }
            return true;
        }

        #endregion

        #region Extensions

        // Blocking

        public static Boolean ExecuteSafe<TPipeChannel>(this TPipeChannel pipeChannel, Action<TPipeChannel> action)
            where TPipeChannel : class
        {
            // A channel that is not an IClientChannel, or one that is closed or faulted, is
            // reported as a failure without running the action.
            var clientChannel = pipeChannel as IClientChannel;

            if (clientChannel == null || clientChannel.State == CommunicationState.Closed || clientChannel.State == CommunicationState.Faulted)
            {
                return false;
            }

            try
            {
                action(pipeChannel);
                return true;
            }
            catch (FaultException<ServiceFault> fe)
            {
                // This catch comes ahead of the CommunicationException one because the fault type
                // derives from it, so the service's own fault message reaches the user.
                HandleFaultException(fe);
            }
            catch (CommunicationException exception)
            {
                HandleCommunicationException(exception);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            return false;
        }

        // Non-Blocking

        public static async Task<bool> ExecuteSafe<TPipeChannel>(this TPipeChannel pipeChannel, Func<TPipeChannel, Task> taskFunc)
            where TPipeChannel : class
        {
            var clientChannel = pipeChannel as IClientChannel;

            if (clientChannel == null || clientChannel.State == CommunicationState.Closed || clientChannel.State == CommunicationState.Faulted)
            {
                return false;
            }

            try
            {
                var task = taskFunc(pipeChannel);
                // When the delegate's task is a Task<bool>, its value becomes the result; any
                // other task counts as success once it completes. An exception thrown by taskFunc
                // before it returns a task is caught the same way.
                var boolTask = task as Task<Boolean>;
                if (boolTask != null)
                {
                    return await boolTask;
                }
                await task;
                return true;
            }
            catch (FaultException<ServiceFault> fe)
            {
                HandleFaultException(fe);
            }
            catch (CommunicationException exception)
            {
                HandleCommunicationException(exception);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            return false;
        }
        /// <summary>
        /// Returns default(TResult) for an unusable channel or any caught error, which a caller
        /// cannot tell apart from a call that really returned that value.
        /// </summary>
        public static async Task<TResult> ExecuteSafe<TPipeChannel, TResult>(this TPipeChannel pipeChannel, Func<TPipeChannel, Task<TResult>> taskFunc)
            where TPipeChannel : class
        {
            var clientChannel = pipeChannel as IClientChannel;

            if (clientChannel == null || clientChannel.State == CommunicationState.Closed || clientChannel.State == CommunicationState.Faulted)
            {
                return default(TResult);
            }

            try
            {
                return await taskFunc(pipeChannel);
            }
            catch (FaultException<ServiceFault> fe)
            {
                HandleFaultException(fe);
            }
            catch (CommunicationException exception)
            {
                HandleCommunicationException(exception);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            return default(TResult);
        }

        /// <summary>
        /// Synchronous form of the result-returning variant, with the same channel check and the
        /// same default on failure.
        /// </summary>
        public static TResult ExecuteSafeWithResult<TPipeChannel, TResult>(this TPipeChannel pipeChannel, Func<TPipeChannel, TResult> func)
            where TPipeChannel : class
        {
            var clientChannel = pipeChannel as IClientChannel;

            if (clientChannel == null || clientChannel.State == CommunicationState.Closed || clientChannel.State == CommunicationState.Faulted)
            {
                return default(TResult);
            }

            try
            {
                return func(pipeChannel);
            }
            catch (FaultException<ServiceFault> fe)
            {
                HandleFaultException(fe);
            }
            catch (CommunicationException exception)
            {
                HandleCommunicationException(exception);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            return default(TResult);
        }

        /// <summary>
        /// async void, so the caller cannot await or observe the outcome; the boolean from
        /// ExecuteSafe is discarded, and errors from the call are handled inside ExecuteSafe.
        /// </summary>
        public static async void ExecuteSafeAsync<TPipeChannel>(this TPipeChannel pipeChannel, Func<TPipeChannel, Task> taskFunc)
            where TPipeChannel : class
        {
            await pipeChannel.ExecuteSafe(taskFunc);
        }

        #endregion
    }
}
