namespace SpinFire.Graphics.Models
{
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;
    using Options;
    using SpinFire.Common.Interfaces;

    /// <summary>
    /// The graphics import/export options model.
    /// </summary>
    /// <summary xml:lang="zh-cn">
    /// 图形导入/导出选项模型。
    /// </summary>
    /// <seealso cref="SpinFire.Graphics.Models.OptionsModel" />
    public class ImportExportOptionsModel : OptionsModel
    {
        /// <summary>
        /// The group number for Tessellation Quality Options
        /// </summary>
        /// <summary xml:lang="zh-cn">
        /// 镶嵌质量选项的组号。
        /// </summary>
        public const int TessellationGroupNumber = 2;

        /// <summary>
        /// Gets or sets the graphics import export model.
        /// </summary>
        /// <value>
        /// The graphics import export model.
        /// </value>
        /// <summary xml:lang="zh-cn">
        /// 获取或设置图形导入/导出模型。
        /// </summary>
        public IImportExportModel ImportExportModel { get; set; }

        /// <summary>
        /// Sorts the options.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <summary xml:lang="zh-cn">
        /// 对选项进行排序。
        /// </summary>
        protected static List<OptionModel> SortOptions(List<OptionModel> options)
        {
            // Sorts by group, then by position inside the group. Display name breaks ties between
            // equal positions.
            return options
               .OrderBy(a => a.GroupNumber)
               .ThenBy(a => a.OrderNumberInsideGroup)
               .ThenBy(a => a.DisplayName)
               .ToList();
        }

        /// <summary>
        /// Sort the options.
        /// </summary>
        /// <summary xml:lang="zh-cn">
        /// 对选项进行排序。
        /// </summary>
        public override void ResortOptions()
        {
            // Before the option list exists there is nothing to sort, and OptionModels stays null.
            if (OptionModels == null)
            { return; }
            // The list is replaced with a newly sorted copy rather than sorted in place.
            OptionModels = SortOptions(GetOptions());
        }

        /// <summary xml:lang="zh-cn">
        /// 初始化 <see cref="ImportExportOptionsModel"/> 类的新实例。
        /// </summary>
        public ImportExportOptionsModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ImportExportOptionsModel"/> class with the specified name.
        /// </summary>
        /// <param name="name">Name of the model.</param>
        /// <param name="settings">The Settings</param>
        /// <summary xml:lang="zh-cn">
        /// 使用指定的名称初始化 <see cref="ImportExportOptionsModel"/> 类的新实例。
        /// </summary>
        public ImportExportOptionsModel(string name, ISettingsWrapper settings = null) : base(name, settings)
        {
        }
    }
}
