/*
 * A survivor-specific main state that inherits all of its behaviour from DBZCharacterMain.
 */
using DBZUtils;

namespace Beerus
{
    internal class CharacterMain : DBZCharacterMain
    {
    }
}
