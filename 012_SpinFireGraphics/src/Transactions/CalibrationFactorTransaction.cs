/*
 * Holds one pending value, either a calibration factor or a length unit, and Apply swaps it with
 * the graphics model's current value. Because each swap stores the value it replaced, the same
 * Apply serves as both undo and redo.
 */
using SpinFire.Common.Transactions;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Graphics.Transactions
{
    /// <summary>
    /// Transaction for changing of the calibration factor.
    /// </summary>
    public class CalibrationFactorTransaction : SymmetricTransaction
    {
        private readonly GraphicsModel _graphicsModel;
        private readonly TransactionType _transactionType;
        /// <summary>
        /// Holds a boxed double or LengthUnit that matches _transactionType; after each Apply it
        /// holds the replaced value.
        /// </summary>
        private object m_new;

        public override TransactionType TransactionType => _transactionType;

        public override Transaction Apply()
        {
            // Any other transaction type leaves both the model and m_new unchanged.
            switch (TransactionType)
            {
                case TransactionType.ChangeCalibrationFactor:
                    // With 2.0 pending and a model value of 1.0, Apply sets the model to 2.0 and
                    // keeps 1.0, so the next Apply restores 1.0.
                    var calibrationFactor = (double)m_new;
                    m_new = _graphicsModel.CalibrationFactor;
                    _graphicsModel.CalibrationFactor = calibrationFactor;
                    break;

                case TransactionType.LengthUnits:
                    var lengthUnit = (LengthUnit)m_new;
                    m_new = _graphicsModel.LengthUnit;
                    _graphicsModel.LengthUnit = lengthUnit;
                    break;
            }

            return this;
        }

        public CalibrationFactorTransaction(GraphicsModel graphicsModel, LengthUnit lengthUnit)
        {
            _graphicsModel = graphicsModel;
            m_new = lengthUnit;
            _transactionType = TransactionType.LengthUnits;
        }

        public CalibrationFactorTransaction(GraphicsModel graphicsModel, double factor)
        {
            _graphicsModel = graphicsModel;
            m_new = factor;
            _transactionType = TransactionType.ChangeCalibrationFactor;
        }
    }
}
