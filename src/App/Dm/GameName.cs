/*
 * Thirty-three game identifiers with default numbering from 0 in the order listed, so labirent is
 * 0 and resimDefteri is 32; inserting a value shifts the number of every value after it.
 */
namespace App.Dm
{
    /// <summary>
    /// Game names; each equals its scene group's name.
    /// </summary>
    public enum GameName
    {
        labirent,
        saklambac,
        boyamaKitabi,
        gizliResim,
        noktaBirlestirme,
        hafiza,
        farkBul,
        kareYapboz,
        yapboz,
        sapan,
        araziYarisi,
        ballBalance,
        brickBreaker,
        batarya,
        kediFare,
        okcu,
        zipZip,
        crossword,
        golf,
        bilgiYarismasi,
        cumleKurma,
        magaradanKacis,
        renkliYumurtalar,
        kelimeBulmaca,
        denizMacerasi,
        paint,
        ticTacToe,
        tetris,
        patlayanToplar,
        hamHam,
        karTopu,
        pinpon,
        resimDefteri
    }
}
