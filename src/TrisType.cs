/*
 * Holds a code, its sign and its description, as set by the constructor.
 */
namespace WPFExcelReport
{
    public class TrisType
    {
        public string Code;
        public string Sign;
        public string Description;

        public TrisType(string code, string sign, string description)
        {
            Code = code;
            Sign = sign;
            Description = description;
        }
    }
}
