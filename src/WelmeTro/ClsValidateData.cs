/*
 * Checks one string against a rule chosen by number and returns true when it passes; iLength is
 * read only by the maximum and minimum length rules.
 */
using System.Text.RegularExpressions;

namespace WelmeTro
{
  public  class ClsValidateData
    {
        public bool fn_Validate(string sValue, int iValidType, int iLength)
        {
            //ValidationType: returns true when the value passes, otherwise false
            //1 - Not blank and not "0"
            //2 - Letters and digits only
            //3 - Letters only
            //4 - Max length
            //5 - E-mail format
            //6 - Min length
            //7 - Digits only
            //8 - Letters and spaces only
            //9 - Check PassWord Strength
            //10 - Check Special allowed Format
            //11 - Check Comment Field Format
            //12 - Numeric with point
            //13 - Not null or empty
            //14 - Check Special allowed Format without spaces
           
            switch (iValidType)
            {
                // Trims before comparing, so "  0 " fails. A null sValue throws in every rule
                // except 13, which checks for null itself.
                case 1:
                    if (sValue.Trim() == "" || sValue.Trim() == "0")
                        return false;
                    break;
                case 2:
                    // Searches for any character outside a-z and 0-9, ignoring case; one hit fails
                    // the value. An empty string has no hit and passes. Each of these while loops
                    // returns on its first pass, so it acts as an if.
                    Match m1 = Regex.Match(sValue, @"[^a-z0-9]",RegexOptions.IgnoreCase);
                    while (m1.Success)
                    {
                        return false;
                    }
                    break;
                case 3:
                    Match m2 = Regex.Match(sValue, @"[^a-z]", RegexOptions.IgnoreCase);
                    while (m2.Success)
                    {
                        return false;
                    }
                    break;
                case 4:
                    if (sValue.Length > iLength)
                        return false;
                    break;
                case 5:
                    return Regex.IsMatch(sValue,@"^[a-z0-9_\+-]+(\.[a-z0-9_\+-]+)*@[a-z0-9-]+(\.[a-z0-9-]+)*\.([a-z]{2,})$",RegexOptions.IgnoreCase);
                case 6:
                    if (sValue.Length < iLength)
                        return false ;
                    break ;
                case 7:
                    // The * lets an empty string pass, as it does in rules 8, 10, 11, 12 and 14.
                    Match m3 = Regex.Match(sValue, @"^([0-9]*)$", RegexOptions.IgnoreCase);
                    while (!m3.Success)
                    {
                        return false ;
                    }
                    break;
                case 8:
                    Match m4 = Regex.Match(sValue, @"^([A-Za-z ]*)$", RegexOptions.IgnoreCase);
                    while (!m4.Success)
                    {
                        return false ;
                    }
                    break ;
                case 9:
                    // Requires 8 to 15 characters taken only from letters, digits and $@!%*#?&^.
                    // It also needs at least one lowercase letter, one uppercase letter, one digit
                    // and one of those symbols. Example: Abcdef1! passes, while abcdef1! fails for
                    // lack of an uppercase letter.
                    Match m5 = Regex.Match(sValue, @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*[$@$!%*#?&^])[A-Za-z\d$@$!%*#?&^]{8,15}$");
                    while (!m5.Success)
                    {
                        return false;
                    }
                    break;
                case 10://Check Special Allowed Format
                    Match m6 = Regex.Match(sValue, @"^([A-Za-z0-9.\-_ ]*)$", RegexOptions.IgnoreCase);
                    while (!m6.Success)
                    {
                        return false;
                    }
                    break;
                case 11://Check Comment Field Format
                    Match m7 = Regex.Match(sValue, @"^([A-Za-z0-9 ]*)$", RegexOptions.IgnoreCase);
                    while (!m7.Success)
                    {
                        return false;
                    }
                    break;
                case 12:
                    // Accepts digits and dots in any count and order, so 1.2.3 and a lone dot also
                    // pass.
                    Match m8 = Regex.Match(sValue, @"^([0-9.]*)$", RegexOptions.IgnoreCase);
                    while (!m8.Success)
                    {
                        return false;
                    }
                    break;
                case 13:
                    if (string.IsNullOrEmpty(sValue))
                        return false;
                    break;
                case 14:
                    Match m9 = Regex.Match(sValue, @"^([A-Za-z0-9.\-_]*)$", RegexOptions.IgnoreCase);
                    while (!m9.Success)
                    {
                        return false;
                    }
                    break;
            }
            // Any rule number not listed, and every rule whose check did not fail, ends here and
            // passes.
            return true;
        }

        
    }
}
