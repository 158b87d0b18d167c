/// <summary>Checks of Polish identification numbers.</summary>
public static class Weryfikacja
{
    private static readonly int[] NipWeights = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };

    /// <summary>Ten digits whose weighted sum of the first nine, mod 11, is the last.</summary>
    public static bool NIP(string nip)
    {
        if (nip == null || nip.Length != 10)
            return false;
        int sum = 0;
        for (int i = 0; i < 10; i++)
            if (nip[i] < '0' || nip[i] > '9')
                return false;
        for (int i = 0; i < 9; i++)
            sum += (nip[i] - '0') * NipWeights[i];
        return sum % 11 == nip[9] - '0';
    }
}
