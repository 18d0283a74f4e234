/*
 * Names the output form to produce: Excel, HTML, or both.
 */
namespace XBRLRenderer
{
    public enum RenderingType
    {
        ExcelRendering, HtmlRendering, Both
    }
}
