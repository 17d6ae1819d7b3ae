namespace SpinFire.Common.Interfaces
{
    using System.Collections;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using IO.Options.Visualization;
    using Services;

    /// <summary>
    /// The interface for communication from the main application to a conversion service
    /// </summary>
    [ServiceContract]
    public interface IMasterToConverterCommunication
    {
        /// <summary>
        /// Converts a file and creates a *.a3d file
        /// </summary>
        /// <param name="inputFilePath">The path of the input file</param>
        /// <param name="outputFilePath">The output path of the file</param>
        /// <param name="importOptions">The import file options</param>
        /// <param name="exportOptions">The export file options</param>
        /// <param name="visualization2DOptions">The visualization 2D options</param>
        /// <param name="visualization3DOptions">The visualization 3D options</param>
        /// <param name="conversionID">The ID of the conversion</param>
        /// <returns>A new conversion task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task ConvertToACT3D(
            string inputFilePath, 
            string outputFilePath, 
            Hashtable importOptions, 
            Hashtable exportOptions, 
            Visualization2DOptions visualization2DOptions, 
            Visualization3DOptions visualization3DOptions,
            string conversionID);

        /// <summary>
        /// Converts a supported input file into supported output format
        /// </summary>
        /// <param name="inputFilePath">The path of the input file</param>
        /// <param name="outputFilePath">The output path of the file</param>
        /// <param name="importOptions">The import file options</param>
        /// <param name="exportOptions">The export file options</param>
        /// <param name="visualization2DOptions">The visualization 2D options</param>
        /// <param name="visualization3DOptions">The visualization 3D options</param>
        /// <param name="conversionID">The ID of the conversion</param>
        /// <param name="exportModelType">The type of the output file</param>
        /// <returns>A new conversion task</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task Convert(
            string inputFilePath,
            string outputFilePath,
            Hashtable importOptions,
            Hashtable exportOptions,
            Visualization2DOptions visualization2DOptions,
            Visualization3DOptions visualization3DOptions,
            string conversionID,
            ExportModelType exportModelType);

        /// <summary>
        /// Close the converter client
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Task Close();
    }
}
