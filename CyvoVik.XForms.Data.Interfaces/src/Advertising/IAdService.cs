namespace CyvoVik.XForms.Data.Interfaces.Advertising
{
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface to display an Ad
    /// </summary>
    public interface IAdService
    {
        /// <summary>
        /// Shows an interstitial Ad
        /// </summary>
        /// <param name="onPresentedAction">Action if the Ad shows correctly</param>
        /// <returns></returns>
        Task ShowIntersticial(Action onPresentedAction = null);
    }
}
