using System;

namespace Core.Data
{
    /// <summary>
    /// Marks a config class read by DataManager from the JSON table "fileName.json". A table of
    /// rows by default; the single form reads one object from a file named after the class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class JsonConfigAttribute : Attribute
    {
        public string FileName { get; private set; }
        /// <summary>
        /// A missing optional table is skipped; a missing required one is logged as an error.
        /// </summary>
        public bool IsOptional { get; private set; }
        public bool IsSingle { get; private set; }

        public JsonConfigAttribute(string fileName, bool isOptional = true)
        {
            FileName = fileName;
            IsOptional = isOptional;
            IsSingle = false;
        }

        /// <summary>
        /// The file name is the class name, filled in by DataManager, and the table is required.
        /// </summary>
        public JsonConfigAttribute(bool isSingle)
        {
            FileName = null;
            IsOptional = false;
            IsSingle = isSingle;
        }
    }
}
