using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Entity = HPS.Exchange.Entity;

namespace SpinFire.Exchange
{
    /// <summary>The product's own edits and reads of Exchange entities: name, face colour, feature user data.</summary>
    public static class SpinFireExchange
    {
        /// <summary>The attribute holding a face colour set on an entity (#AARRGGBB).</summary>
        public const string FaceColorAttribute = "FaceColor";

        /// <summary>A user-data entry of a feature.</summary>
        public class MetaDataKeyAndValue
        {
            public string key;
            public string value;
        }

        public static bool SetName(IntPtr entity, string name, out string errorMessage)
        {
            errorMessage = Entity.SetName(entity, name) ? null : "The entity is not an Exchange entity.";
            return errorMessage == null;
        }

        /// <summary>Gives the faces of the entity's model the colour.</summary>
        public static bool SetEntityColorOnFaceInModel(IntPtr entity, Color color, out string message)
        {
            message = Entity.SetAttribute(entity, FaceColorAttribute, color.ToString()) ? null : "The entity is not an Exchange entity.";
            return message == null;
        }

        /// <summary>Takes back a face colour set on the entity, so the model shows its own colours again.</summary>
        public static bool ResetBRepModelFlags(IntPtr entity, out string message)
        {
            message = Entity.SetAttribute(entity, FaceColorAttribute, null) ? null : "The entity is not an Exchange entity.";
            return message == null;
        }

        /// <summary>
        /// The user data of the feature (its attributes); false with the reason for an entity that
        /// is not an Exchange entity. The index names the feature within its tree and is not needed
        /// to reach the entity's own data.
        /// </summary>
        public static bool GetFeatureUserData(IntPtr feature, int index, out List<MetaDataKeyAndValue> metaData, out string errorMessage)
        {
            metaData = Entity.GetAttributes(feature).Select(attribute => new MetaDataKeyAndValue { key = attribute.Key, value = attribute.Value }).ToList();
            errorMessage = Entity.Get(feature) == null ? "The entity is not an Exchange entity." : null;
            return errorMessage == null;
        }
    }

    /// <summary>Text properties of Exchange entities.</summary>
    public static class ExchangeUtility
    {
        /// <summary>Stores the property on the entity; an existing one is replaced only when overwrite is set.</summary>
        public static bool SetStringProperty(IntPtr entity, string name, string value, bool overwrite, out string error)
        {
            error = null;
            if (!overwrite && Entity.GetAttribute(entity, name, out _))
            {
                error = $"The entity has {name} already.";
                return false;
            }
            if (!Entity.SetAttribute(entity, name, value))
            {
                error = "The entity is not an Exchange entity.";
                return false;
            }
            return true;
        }
    }

    /// <summary>Where a product occurrence's content is kept outside the file (a partition): its UUID and key.</summary>
    public struct ExchangePartitionDefinition
    {
        public ExchangePartitionDefinition(string uuid, string exchangeKey)
        {
            Uuid = uuid;
            ExchangeKey = exchangeKey;
        }

        public string Uuid { get; }

        public string ExchangeKey { get; }
    }

    public static class ExchangePartitionUtility
    {
        /// <summary>The partition the entity's content is kept in; false with the reason when it has none.</summary>
        public static bool TryGetPartitionDefinition(IntPtr entity, ref ExchangePartitionDefinition partitionDefinition, ref string message)
        {
            if (Entity.GetData(entity) is ExchangePartitionDefinition found && found.Uuid != null)
            {
                partitionDefinition = found;
                return true;
            }
            message = "The entity is kept in no partition.";
            return false;
        }
    }
}
