namespace SOLBELIA
{
    /// <summary>
    /// Методы, разрешаемые ключом аппаратной защиты (ControlKeySolbeLia.GetMethods, App).
    /// Спектроанализатор и шумомер ключом не ограничиваются.
    /// </summary>
    public enum TypeMethodLF
    {
        /// <summary>ФСБ: ПДУ поиск</summary>
        PDU_Find,
        /// <summary>ФСБ: АЭП поиск</summary>
        AEP_Find,
        /// <summary>АЭП исследование (ФСБ и ФСТЭК)</summary>
        AEP_Research,
        /// <summary>ФСТЭК: НЧ ПЭМИН</summary>
        LF_Pemin,
        /// <summary>ФСТЭК: АВАК</summary>
        AVAK,
    }
}
