using System;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Common.Models;
using CADModel = HPS.Exchange.CADModel;
using ImportOptionsKit = HPS.Exchange.ImportOptionsKit;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Graphics.Managers
{
    /// <summary>Exchange model files: loading one into a CAD model and making new ones around existing parts.</summary>
    public static partial class ModelFileManager
    {
        /// <summary>Makes the CAD model of the Exchange model file; false with the reason when it cannot.</summary>
        public static bool LoadCADModelToExchange(IEventAggregator events, string filePath, ImportOptionsKit importOptionsKit,
            ProgressNotifierModel progressNotifierModel, out CADModel cadModel, out string failReason, IntPtr modelFile,
            CancellationToken cancellationToken) =>
            ImportManager.ImportCADModel(events, filePath, importOptionsKit, progressNotifierModel, out cadModel, out failReason, modelFile, cancellationToken);

        /// <summary>
        /// Makes one new model file per part, each holding an occurrence of that part, and the
        /// CAD models of them (in the order of the parts); false with the reason at the first part that fails.
        /// </summary>
        public static bool CreateFromCADModels(IEventAggregator events, ProgressNotifierModel progressNotifierModel, IntPtr[] parts,
            out CADModel[] cadModels, out string failReason)
        {
            cadModels = new CADModel[parts.Length];
            failReason = null;
            for (var index = 0; index < parts.Length; index++)
            {
                Entity.GetName(parts[index], out var name);
                var modelFile = Entity.Create(ComponentType.ExchangeModelFile, name, IntPtr.Zero);
                var occurrence = Entity.Create(ComponentType.ExchangeProductOccurrence, name, modelFile);
                if (!Entity.Link(occurrence, parts[index]))
                {
                    failReason = $"{name}: the part is not an Exchange entity.";
                    return false;
                }
                cadModels[index] = new CADModel(Entity.Get(modelFile));
            }
            progressNotifierModel?.StepCompleted();
            return true;
        }
    }
}
