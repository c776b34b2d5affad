/*
 * An empty class with no fields or methods.
 */
namespace WPFExcelReport
{
    public class WGSummary
    {
    }
}
