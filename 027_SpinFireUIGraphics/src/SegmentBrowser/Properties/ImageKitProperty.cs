/*
 * Shows an HPS image kit in a dynamic property grid. The constructor asks the kit for each
 * setting, copies every one it reports into a field and registers a matching spec. Later the
 * GetValue handler answers the grid's requests from those fields. Settings the kit does not report
 * get no spec, so an image kit with nothing set shows no entries.
 */
using HPS;
using System.ComponentModel;
using System.Drawing;

namespace SpinFire.UI.Graphics.SegmentBrowser.Properties
{
    public class ImageKitProperty : DynamicProperty
    {
        uint width_;
        uint height_;
        int dataSize_;
        HPS.Image.Format format_;
        bool downSampling_;
        float compressionQuality_;

        /// <summary>
        /// Picks the value by the spec's category. Only "Size" holds two specs, so it alone also
        /// checks the name. These category strings must stay in step with the ones the constructor
        /// registers, or the request falls through and e.Value is left as it was.
        /// </summary>
        private void ImageKitProperty_GetValue(object sender, PropertySpecEventArgs e)
        {
            switch (e.Property.Category)
            {
                case "Size":
                    switch (e.Property.Name)
                    {
                        case "Width":
                            e.Value = width_;
                            break;

                        case "Height":
                            e.Value = height_;
                            break;
                    }
                    break;

                case "Data":
                    e.Value = dataSize_;
                    break;

                case "Format":
                    e.Value = format_;
                    break;

                case "DownSampling":
                    e.Value = downSampling_;
                    break;

                case "CompressionQuality":
                    e.Value = compressionQuality_;
                    break;
            }
        }

        public ImageKitProperty(HPS.ImageKit kit) : base()
        {
            this.GetValue += new PropertySpec.PropertySpecEventHandler(ImageKitProperty_GetValue);

            // The kit reports width and height as one pair, so both Size specs are added or
            // neither.
            if (kit.ShowSize(out uint width, out uint height))
            {
                width_ = width;
                Properties.Add(new PropertySpec("Width", typeof(uint), "Size", false));

                height_ = height;
                Properties.Add(new PropertySpec("Height", typeof(uint), "Size", false));
            }

            // Only the byte count is kept, not the pixels. A 1024-byte buffer shows as Count 1024.
            // The handler finds it by the "Data" category, so the spec's name can differ from the
            // field.
            if (kit.ShowData(out byte[] data))
            {
                dataSize_ = data.Length;
                Properties.Add(new PropertySpec("Count", typeof(int), "Data", true));
            }

            // Each remaining setting follows the same pattern: if the kit reports it, the value is
            // stored and one spec is added under its own category.
            if (kit.ShowFormat(out HPS.Image.Format format))
            {
                format_ = format;
                Properties.Add(new PropertySpec("Format", typeof(HPS.Image.Format), "Format", false));
            }

            if (kit.ShowDownSampling(out bool downSampling))
            {
                downSampling_ = downSampling;
                Properties.Add(new PropertySpec("State", typeof(bool), "DownSampling", false));
            }

            if (kit.ShowCompressionQuality(out float compressionQuality))
            {
                compressionQuality_ = compressionQuality;
                Properties.Add(new PropertySpec("Quality", typeof(float), "CompressionQuality", false));
            }
        }
    }
}
