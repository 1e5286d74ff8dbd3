/*
 * Holds one process-wide current-catalog string in a static field that any code can read or
 * overwrite. It is null until first set.
 */
namespace BrineTor
{
    public class Constant
    {
        #region Static Fields

        private static string _currentCatalog;

        #endregion

        #region Public Properties

        public static string CurrentCatalog
        {
            get
            {
                return _currentCatalog;
            }

            set
            {
                _currentCatalog = value;
            }
        }

        #endregion
    }
}
