/*
 * Makes a change to one display property of a dimension markup undoable: decimal places, or the
 * length, angular or weight unit. The constructor overload fixes both the kind of change and the
 * target item, and stores the value to restore. Apply swaps that stored value with the item's
 * current one. Because of this, each call toggles between the same two values and serves as both
 * undo and redo.
 */
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using UnitsNet;

namespace SpinFire.Viewer.Transactions
{
	public class ItemPropertyTransaction : SymmetricTransaction
	{
		/// <summary>
		/// Typed as object. Apply casts it back according to _transactionType, and the constructor
		/// overload that set the type also fixed the item's class.
		/// </summary>
		private readonly object _item;
		private readonly TransactionType _transactionType;
		/// <summary>
		/// Holds whichever of the two values is not currently on the item. It is boxed and replaced
		/// on every Apply.
		/// </summary>
		private object _oldValue;
		public override TransactionType TransactionType => _transactionType;

		public override Transaction Apply()
		{
			switch (TransactionType)
			{
				case TransactionType.DecimalPlaces:
					DimensionModel dimensionModel = (DimensionModel)_item;
					// Example: the item shows 3 and _oldValue holds 2. After Apply the item shows
					// 2 and _oldValue holds 3, so the next Apply restores 3.
					int oldDecimalPlaces = (int)_oldValue;
					
					_oldValue = dimensionModel.DecimalPlaces;
					dimensionModel.DecimalPlaces = oldDecimalPlaces;
					break;

				case TransactionType.LengthUnits:
					LengthDimensionModel lengthDimensionModel = (LengthDimensionModel)_item;
					IO.Data.Markups.Linear.LengthUnit previousLengthUnit = (IO.Data.Markups.Linear.LengthUnit)_oldValue;
					
					_oldValue = lengthDimensionModel.LengthUnit;
					lengthDimensionModel.LengthUnit = previousLengthUnit;
					break;
				
				case TransactionType.AngularUnits:
					AngularDimensionModel angularDimensionModel = (AngularDimensionModel)_item;
					IO.Data.Markups.Angular.AngularUnit previousAngularUnit = (IO.Data.Markups.Angular.AngularUnit)_oldValue;
					
					_oldValue = angularDimensionModel.AngularUnit;
					angularDimensionModel.AngularUnit = previousAngularUnit;
					break;
				
				case TransactionType.WeightUnits:
					WeightDimensionModel weightDimensionModel = (WeightDimensionModel)_item;
					WeightUnitOptionModel.WeightUnit previousWeightUnit = (WeightUnitOptionModel.WeightUnit)_oldValue;
					
					_oldValue = weightDimensionModel.WeightUnit;
					weightDimensionModel.WeightUnit = previousWeightUnit;
					break;
			}

			// Any transaction type without a case leaves both the item and _oldValue unchanged.
			return this;
		}

		/// <summary>
		/// decimalPlaces is the value written to the item on the first Apply, not its current
		/// value.
		/// </summary>
		public ItemPropertyTransaction(DimensionModel item, int decimalPlaces)
		{
			_item = item;
			_oldValue = decimalPlaces;
			_transactionType = TransactionType.DecimalPlaces;
		}

		public ItemPropertyTransaction(LengthDimensionModel item, IO.Data.Markups.Linear.LengthUnit lengthUnit)
		{
			_item = item;
			_oldValue = lengthUnit;
			_transactionType = TransactionType.LengthUnits;
		}
		
		public ItemPropertyTransaction(AngularDimensionModel item, IO.Data.Markups.Angular.AngularUnit angularUnit)
		{
			_item = item;
			_oldValue = angularUnit;
			_transactionType = TransactionType.AngularUnits;
		}
		
		public ItemPropertyTransaction(WeightDimensionModel item, WeightUnitOptionModel.WeightUnit weightUnit)
		{
			_item = item;
			_oldValue = weightUnit;
			_transactionType = TransactionType.WeightUnits;
		}
	}
}
