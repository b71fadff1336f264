using Resto.Front.Api.UI;

namespace Plugin.App.Interfaces
{
    public interface IViewService
    {
        /// <summary>
        /// Shows the Reiss settings using the host's view manager that is passed in.
        /// </summary>
        void ShowReissConfiguration(IViewManager viewManager);
    }
}
