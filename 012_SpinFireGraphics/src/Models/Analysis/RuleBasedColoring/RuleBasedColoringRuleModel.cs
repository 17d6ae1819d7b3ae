/*
 * Holds the data for one rule-based coloring rule. A property or a second property is compared
 * with a value by a relationship or compare function, and rules nest into a parent–child tree.
 * Every member is a plain field-backed property with no validation, conversion or change
 * notification, so any evaluation of a rule happens in other code. Nullable enum properties stay
 * null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using SpinFire.IO.Data.Analysis.RuleBasedColoring;

namespace SpinFire.Graphics.Models.Analysis.RuleBasedColoring
{
    public class RuleBasedColoringRuleModel
    {
        private string myName;
        /// <summary>
        /// Rule values are kept as raw strings; this class never parses them, even though it
        /// carries a CultureInfo and metadata types.
        /// </summary>
        private string myRuleValue;
        /// <summary>
        /// The Other properties mirror the primary property type, name, metadata type and value for
        /// a second operand. Nothing here checks that the two sets are filled in together.
        /// </summary>
        private string myOtherRuleValue;
        private bool myIsPercentage;
        private RulePropertyType? myPropertyType;
        private string myPropertyName;
        private Relationship myRelationship;
        private MetadataType? myCADValueMetadataType;
        private MetadataType? myOtherValueMetadataType;
        private CompareArgument? myCompareArgument;
        private CompareFunctionType? myCompareFunction;
        private RulePropertyType? myOtherPropertyType;
        private string myOtherPropertyName;
        private System.Globalization.CultureInfo myCultureInfo;
        /// <summary>
        /// Starts as null; a rule has no child list until one is assigned.
        /// </summary>
        private List<RuleBasedColoringRuleModel> myChildren;
        private RuleBasedColoringRuleModel myParent;
        private bool myIsOnTop;

        public string Name
        {
            get
            {
                return this.myName;
            }
            set
            {
                this.myName = value;
            }
        }

        public string RuleValue
        {
            get
            {
                return this.myRuleValue;
            }
            set
            {
                this.myRuleValue = value;
            }
        }

        public string OtherRuleValue
        {
            get
            {
                return this.myOtherRuleValue;
            }
            set
            {
                this.myOtherRuleValue = value;
            }
        }

        public bool IsPercentage
        {
            get
            {
                return this.myIsPercentage;
            }
            set
            {
                this.myIsPercentage = value;
            }
        }

        public RulePropertyType? PropertyType
        {
            get
            {
                return this.myPropertyType;
            }
            set
            {
                this.myPropertyType = value;
            }
        }

        public string PropertyName
        {
            get
            {
                return this.myPropertyName;
            }
            set
            {
                this.myPropertyName = value;
            }
        }

        public Relationship Relationship
        {
            get
            {
                return this.myRelationship;
            }
            set
            {
                this.myRelationship = value;
            }
        }

        public MetadataType? CADValueMetadataType
        {
            get
            {
                return this.myCADValueMetadataType;
            }
            set
            {
                this.myCADValueMetadataType = value;
            }
        }

        public MetadataType? OtherValueMetadataType
        {
            get
            {
                return this.myOtherValueMetadataType;
            }
            set
            {
                this.myOtherValueMetadataType = value;
            }
        }

        public CompareArgument? CompareArgument
        {
            get
            {
                return this.myCompareArgument;
            }
            set
            {
                this.myCompareArgument = value;
            }
        }

        public CompareFunctionType? CompareFunction
        {
            get
            {
                return this.myCompareFunction;
            }
            set
            {
                this.myCompareFunction = value;
            }
        }

        public RulePropertyType? OtherPropertyType
        {
            get
            {
                return this.myOtherPropertyType;
            }
            set
            {
                this.myOtherPropertyType = value;
            }
        }

        public string OtherPropertyName
        {
            get
            {
                return this.myOtherPropertyName;
            }
            set
            {
                this.myOtherPropertyName = value;
            }
        }

        /// <summary>
        /// Stored as given and never read inside this class.
        /// </summary>
        public System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return this.myCultureInfo;
            }
            set
            {
                this.myCultureInfo = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole list, and callers that get it can change the same list in
        /// place. Adding a child here does not set that child's Parent.
        /// </summary>
        public List<RuleBasedColoringRuleModel> Children
        {
            get
            {
                return this.myChildren;
            }
            set
            {
                this.myChildren = value;
            }
        }

        /// <summary>
        /// Setting Parent does not add this rule to the parent's Children; callers must keep both
        /// sides of the tree consistent.
        /// </summary>
        public RuleBasedColoringRuleModel Parent
        {
            get
            {
                return this.myParent;
            }
            set
            {
                this.myParent = value;
            }
        }

        /// <summary>
        /// A plain flag; nothing in this class reads it or changes it when the tree changes.
        /// </summary>
        public bool IsOnTop
        {
            get
            {
                return this.myIsOnTop;
            }
            set
            {
                this.myIsOnTop = value;
            }
        }
    }
}
