namespace Jalmetro.Drawing
{
    using System.Drawing;

    /// <summary>
    /// Interface IFilter
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// Executes the filter.
        /// </summary>
        /// <param name="inputImage">The input image.</param>
        /// <returns>Image.</returns>
        Image ExecuteFilter(Image inputImage);
    }
}
