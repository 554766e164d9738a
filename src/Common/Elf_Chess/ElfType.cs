namespace Common.Elf_Chess
{
    /// <summary>
    /// Piece kinds by type id; the king is type id 0 (Base.Config.KingElfId).
    /// </summary>
    public enum ElfType
    {
        King = 0,
    }
}
