/*
 * Converts AvalonDock layouts to and from text through the LayoutRootData form. Loading reads the
 * text as UTF-8, converts it to a LayoutRoot, fixes it up and hands it to the docking manager.
 * Saving converts the current layout back and serializes it. Failures come back as false or an
 * empty string rather than exceptions.
 */
using System;
using System.IO;
using System.Text;
using AvalonDock;
using AvalonDock.Layout;
using AvalonDock.Layout.Serialization;
using SpinFire.IO.Data.UI.Layouts;
using SpinFire.IO.Data.Utilities;

namespace SpinFire.Controls.ExtendedAvalonDock
{
    public class XmlLayoutSerializer : AvalonDock.Layout.Serialization.XmlLayoutSerializer
    {
        public bool DeserializeLayout(string layoutSettings)
        {
            try
            {
                // Paired with EndDeserialization in the finally block, so the end call runs even
                // when parsing fails.
                this.StartDeserialization();

                LayoutRootData layoutRootData;
                using (var memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(layoutSettings)))
                {
                    layoutRootData = memoryStream.Deserialize<LayoutRootData>();
                }

                var layoutRoot = layoutRootData.ConvertTo<LayoutRoot>();

                this.FixupLayout(layoutRoot);

                this.Manager.Layout = layoutRoot;

                return true;
            }
            catch (Exception)
            {
                // The layout is assigned only as the last step, so on failure the manager keeps
                // its previous layout.
                return false;
            }
            finally
            {
                this.EndDeserialization();
            }
        }

        public string SerializeLayout()
        {
            try
            {
                return this.Manager.Layout.ConvertTo<LayoutRootData>().Serialize();
            }
            catch (Exception)
            {
            }

            return string.Empty;
        }

        public XmlLayoutSerializer(DockingManager dockingManager)
            : base(dockingManager)
        {
        }
    }
}
