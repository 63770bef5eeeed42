/*
 * Opens the DialogForFindCatSOLMEREN form modally and returns true once it closes.
 */
namespace CylaTra
{
    class FindCatSOLMEREN
    {
        public static bool FindCatSOLMERENStart()
        {
            DialogForFindCatSOLMEREN DialogFindCatSOLMEREN = new DialogForFindCatSOLMEREN();
            DialogFindCatSOLMEREN.ShowDialog();
            return true;
        }
    }
}
