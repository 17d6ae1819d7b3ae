/*
 * Shows the elements of a matrix kit as one array-valued row. The getter returns that array
 * whenever the row's category is Elements, whatever the row's name.
 */
namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class MatrixKitProperty : DynamicProperty
    {
        float[] matrix;

        private void DynamicProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Elements":
                    e.Value = matrix;
                    break;
            }
        }

        public MatrixKitProperty(HPS.MatrixKit kit)
        {
            GetValue += new PropertySpec.PropertySpecEventHandler(DynamicProperty_GetValue);

            float[] matrix;
            if (kit.ShowElements(out matrix))
            {
                // Copies the elements one by one, so the stored array is separate from the array
                // ShowElements handed back.
                this.matrix = new float[matrix.Length];
                for (int i = 0; i < matrix.Length; i++)
                    this.matrix[i] = matrix[i];

                Properties.Add(new PropertySpec("Matrix", typeof(float[]), "Elements", false));
            }
        }
    }
}
