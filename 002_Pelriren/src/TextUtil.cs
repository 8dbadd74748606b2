using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using JetBrains.Annotations;

internal static class TextUtil
{
    #region Члены

    internal static readonly TextInfo InvariantTextInfo = CultureInfo.InvariantCulture.TextInfo;
    internal static readonly CompareInfo InvariantCompareInfo = CultureInfo.InvariantCulture.CompareInfo;
    /// <summary>
    /// Every character treated as a line break: CR, LF, vertical tab, line separator and paragraph
    /// separator.
    /// </summary>
    internal static readonly char[] LineBreakChars = { '\r', '\n', '\x000B', '\u2028', '\u2029' };
    /// <summary>
    /// The break forms that must change when normalising to '\n'.
    /// </summary>
    private static readonly char[] CrSeparators = { '\r', '\x000B', '\u2028', '\u2029' };
    /// <summary>
    /// The break forms that must change when normalising to '\r'.
    /// </summary>
    private static readonly char[] LfSeparators = { '\n', '\x000B', '\u2028', '\u2029' };
    /// <summary>
    /// '\r' and '\n' are included, so SplitTrimmed also splits on line breaks.
    /// </summary>
    private static readonly char[] commaTabSemicolon = { ',', '\r', '\n', '\t', ';' };

    private const string HexDigits = "0123456789abcdef";

    /// <summary>
    /// One two-character buffer per thread, used only by CaseVariants.
    /// </summary>
    [ThreadStatic]
    private static char[] _charArray;

    #endregion Члены
    #region Методы
    /// <summary>
    /// Создает список строк, разделяя текст по запятой (','), возврату каретки ('\r'), переводу строки ('\n'), табуляции ('\t') и точке с запятой (';').
    /// Части обрезаются, пустые части пропускаются.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <returns>Список строк (пустой список, если текст пустой)</returns>
    public static List<string> SplitTrimmed(string text)
    {
        if (IsBlank(text)) {
            return new List<string>(0);
        }
        // Without any separator, the text is returned as a single trimmed element.
        if (text.IndexOfAny(commaTabSemicolon) >= 0) {
            var parts    = text.Split(commaTabSemicolon, StringSplitOptions.RemoveEmptyEntries);
            var rc       = new List<string>(parts.Length);
            foreach (var str in parts) {
                // Split removes empty parts, but parts made only of spaces are removed only after
                // trimming.
                var trimmed = str.Trim();
                if (trimmed.Length > 0) {
                    rc.Add(trimmed);
                }
            }
            return rc;
        }
        return new List<string>(1) { text.Trim() };
    }

    /// <summary>
    /// Заменяет все разделители строк в тексте на separator.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="separator">Разделитель (может быть: "\r", "\n" и "\r\n")</param>
    /// <returns>Исправленный текст.</returns>
    [ContractAnnotation("text:null => null; text:notnull => notnull")]
    public static string NormalizeLineEndings(string text, string separator)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        // Each branch first folds every break form into one character. "\r\n" is replaced before a
        // lone '\r', so that a CR-LF pair becomes a single break and not two.
        if (separator == "\n") {
            // When the text contains no break form other than '\n', it is already normalised and
            // is returned unchanged.
            if (text.IndexOfAny(CrSeparators) < 0) {
                return text;
            }
            var sb = new StringBuilder(text);
            sb.Replace("\r\n", "\n");
            sb.Replace('\r', '\n');
            sb.Replace('\x000B', '\n');
            sb.Replace('\u2028', '\n');
            sb.Replace('\u2029', '\n');
            return sb.ToString();
        }
        // The text is normalised to '\n' first and then expanded. This keeps existing "\r\n" pairs
        // from becoming "\r\r\n". For example, "a\r\nb\rc" becomes "a\nb\nc" and then
        // "a\r\nb\r\nc". This branch has no early exit because even an all-'\n' text must be
        // expanded.
        if (separator == "\r\n") {
            var sb = new StringBuilder(text);
            sb.Replace("\r\n", "\n");
            sb.Replace('\r', '\n');
            sb.Replace('\x000B', '\n');
            sb.Replace('\u2028', '\n');
            sb.Replace('\u2029', '\n');
            sb.Replace("\n", "\r\n");
            return sb.ToString();
        }
        if (separator == "\r") {
            // When the text contains no break form other than '\r', it is already normalised and
            // is returned unchanged.
            if (text.IndexOfAny(LfSeparators) < 0) {
                return text;
            }
            var sb = new StringBuilder(text);
            sb.Replace("\r\n", "\r");
            sb.Replace('\n', '\r');
            sb.Replace('\x000B', '\r');
            sb.Replace('\u2028', '\r');
            sb.Replace('\u2029', '\r');
            return sb.ToString();
        }
        // Any separator other than the three listed is rejected.
        throw new ArgumentOutOfRangeException(@"separator", "Only supports values of: \r, \n, and \r\n.");
    }

    /// <summary>
    /// Возвращает количество букв в тексте.
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <returns>Количество букв.</returns>
    public static int CountLetters(string text)
    {
        return CountLetters(text, 0, int.MaxValue);
    }
    /// <summary>
    /// Возвращает количество букв в тексте.
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <param name="startAt">Позиция первого символа в тексте.</param>
    /// <param name="length">Количество символов для просмотра.</param>
    /// <returns>Количество букв.</returns>
    public static int CountLetters(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text))
            return 0;

        if (startAt < 0) {
            startAt = 0;
        }

        // The comparison is written against text.Length - startAt, not startAt + length, so a
        // length of int.MaxValue cannot overflow. A negative length means "to the end".
        if (length < 0 || (length > (text.Length - startAt))) {
            length = text.Length - startAt;
        }

        int rc = 0;
        int endAt = startAt + length;
        for (int i = startAt; i < endAt; i++) {
            if (char.IsLetter(text[i])) {
                ++rc;
            }
        }
        return rc;
    }

    /// <summary>
    /// Возвращает количество букв и цифр в тексте.
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <returns>Количество букв и цифр.</returns>
    public static int CountLettersOrDigits(string text)
    {
        return CountLettersOrDigits(text, 0, int.MaxValue);
    }

    /// <summary>
    /// Возвращает количество букв и цифр в тексте.
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Количество символов для просмотра от startAt.</param>
    /// <returns>Количество букв и цифр.</returns>
    public static int CountLettersOrDigits(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text))
            return 0;

        // A length below 1 gives 0 here.
        if (length < 1)
            return 0;

        if (startAt < 0) {
            startAt = 0;
        }

        // Clamps length to what remains after startAt. The check is written as a subtraction so
        // that int.MaxValue from the overloads does not overflow.
        if (length > (text.Length - startAt)) {
            length = text.Length - startAt;
        }

        int rc    = 0;
        int count = startAt + length;
        for (int i = startAt; i < count; i++) {
            if (char.IsLetterOrDigit(text[i])) {
                ++rc;
            }
        }
        return rc;
    }

    /// <summary>
    /// Возвращает индекс первой цифры, найденной в исходном тексте.
    /// </summary>
    /// <param name="text">Исходный текст.</param>
    /// <returns>Индекс первой цифры; -1, если цифра не найдена.</returns>
    public static int IndexOfFirstDigit(string text)
    {
        if (string.IsNullOrEmpty(text))
            return -1;

        int count = text.Length;
        for (int i = 0; i < count; i++) {
            if (char.IsDigit(text[i])) {
                return (i);
            }
        }
        return -1;
    }

    /// <summary>
    /// Проверяет, содержит ли текст не менее requiredBodyCount букв или цифр.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="requiredBodyCount">Требуемое количество букв или цифр.</param>
    /// <returns>true, если количество достигнуто.</returns>
    [ContractAnnotation("text:null => false")]
    public static bool HasLetterOrDigitCount(string text, int requiredBodyCount)
    {
        return HasLetterOrDigitCount(text, requiredBodyCount, 0, int.MaxValue);
    }

    /// <summary>
    /// Проверяет, содержит ли часть текста не менее requiredBodyCount букв или цифр.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="requiredBodyCount">Требуемое количество букв или цифр.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Количество символов для просмотра от startAt.</param>
    /// <returns>true, если количество достигнуто.</returns>
    [ContractAnnotation("text:null => false")]
    public static bool HasLetterOrDigitCount(string text, int requiredBodyCount, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text))
            return false;

        // With requiredBodyCount of 0 or less, the first letter or digit returns true. A range
        // without any returns false.
        if (length < 1)
            return false;

        if (startAt < 0) {
            startAt = 0;
        }

        if (length > (text.Length - startAt)) {
            length = text.Length - startAt;
        }

        int len = startAt + length;
        for (int i = startAt; i < len; i++) {
            if (char.IsLetterOrDigit(text[i])) {
                if (--requiredBodyCount <= 0) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Возвращает количество символов указанной категории Unicode в тексте.
    /// </summary>
    /// <param name="uc">Категория Unicode.</param>
    /// <param name="text">Текст.</param>
    /// <returns>Количество символов категории.</returns>
    public static int CountCategory(UnicodeCategory uc, string text)
    {
        return CountCategory(uc, text, 0, int.MaxValue);
    }
    /// <summary>
    /// Возвращает количество символов указанной категории Unicode в тексте.
    /// </summary>
    /// <param name="uc">Категория Unicode.</param>
    /// <param name="text">Текст.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Количество символов для просмотра от startAt.</param>
    /// <returns>Количество символов категории.</returns>
    public static int CountCategory(UnicodeCategory uc, string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text))
            return 0;

        if (length < 1)
            return 0;

        if (startAt < 0) {
            startAt = 0;
        }

        if (length > (text.Length - startAt)) {
            length = text.Length - startAt;
        }

        int rc    = 0;
        int count = startAt + length;
        for (int i = startAt; i < count; i++) {
            if (uc == char.GetUnicodeCategory(text[i])) {
                ++rc;
            }
        }
        return rc;
    }

    /// <summary>
    /// Проверяет, содержит ли текст не менее requiredCount символов категории uc.
    /// </summary>
    /// <param name="uc">Категория Unicode.</param>
    /// <param name="text">Текст.</param>
    /// <param name="requiredCount">Требуемое количество.</param>
    /// <returns>true, если количество достигнуто.</returns>
    [ContractAnnotation("text:null => false")]
    public static bool HasCategoryCount(UnicodeCategory uc, string text, int requiredCount)
    {
        return HasCategoryCount(uc, text, requiredCount, 0, int.MaxValue);
    }
    /// <summary>
    /// Проверяет, содержит ли часть текста не менее requiredCount символов категории uc.
    /// </summary>
    /// <param name="uc">Категория Unicode.</param>
    /// <param name="text">Текст.</param>
    /// <param name="requiredCount">Требуемое количество.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Количество символов для просмотра от startAt.</param>
    /// <returns>true, если количество достигнуто.</returns>
    [ContractAnnotation("text:null => false")]
    public static bool HasCategoryCount(UnicodeCategory uc, string text, int requiredCount, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text))
            return false;

        if (length < 1)
            return false;

        if (startAt < 0) {
            startAt = 0;
        }

        if (length > (text.Length - startAt)) {
            length = text.Length - startAt;
        }

        int count = startAt + length;
        for (int i = startAt; i < count; i++) {
            if (uc == char.GetUnicodeCategory(text[i])) {
                if (--requiredCount <= 0) {
                    return (true);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Возвращает количество пробельных символов в тексте.
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Количество символов для просмотра от startAt.</param>
    /// <returns>Количество пробельных символов.</returns>
    public static int CountWhitespace(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text))
            return 0;

        if (startAt < 0) {
            startAt = 0;
        }

        // A negative length or one that runs past the end means "to the end of the text".
        if (length < 0 || ((long)startAt + length) > text.Length) {
            length = text.Length - startAt;
        }

        int rc    = 0;
        int count = startAt + length;
        for (int i = startAt; i < count; i++) {
            if (char.IsWhiteSpace(text[i])) {
                ++rc;
            }
        }
        return rc;
    }

    /// <summary>
    /// Возвращает количество строк в тексте (число символов '\n' плюс один).
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <returns>Количество строк</returns>
    public static int CountLines(string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0;

        // Counts only '\n'. "a\nb" and "a\r\nb" both give 2, but "a\rb" gives 1.
        return CountChar(text, '\n') + 1;
    }

    /// <summary>
    /// Возвращает длину самой длинной строки в тексте.
    /// </summary>
    /// <param name="text">Текст.</param>
    /// <returns>Длина самой длинной строки.</returns>
    public static int MaxLineLength(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return 0;
        }

        int max  = 0;
        int line = 0;
        var len  = text.Length;
        int last = 0;
        // Each break ends a line. Its length is the distance from the previous line start. For
        // example, in "ab\r\ncde" the first line gives 2. A CR-LF pair is then skipped as one
        // break, so last becomes 4.
        while ((line < len) && (line = text.IndexOfAny(LineBreakChars, line)) >= 0) {
            max = Math.Max(max, line - last);
            // Пропустить '\n', следующий за '\r'
            if (text[line++] == '\r' && line < len && text[line] == '\n')
                line++;
            last = line;
        }

        // Последняя строка без завершающего разделителя
        if (line == -1 && last >= 0) {
            max = Math.Max(max, text.Length - last);
        }

        return (max);
    }

    /// <summary>
    /// Подсчитывает количество вхождений подстроки в строку.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="options">Параметры сравнения.</param>
    /// <returns>Количество найденных вхождений.</returns>
    public static int CountOccurrences(string inWhat, string ofWhat, CompareOptions options)
    {
        if (string.IsNullOrEmpty(inWhat) || string.IsNullOrEmpty(ofWhat)) {
            return 0;
        }

        int count     = 0;
        int index     = 0;
        int len       = inWhat.Length;
        int ofWhatLen = ofWhat.Length;
        // Counts non-overlapping matches. Each search resumes after the whole match, so "aaaa"
        // with "aa" gives 2.
        while (index < len && (index = IndexOfWithOptions(inWhat, ofWhat, index, options)) >= 0) {
            ++count;
            index += ofWhatLen;
        }
        return count;
    }

    /// <summary>
    /// Подсчитывает количество вхождений символа в строку.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <returns>Количество найденных вхождений.</returns>
    public static int CountChar(string text, char ch)
    {
        return CountAnyChar(text, 0, int.MaxValue, ch);
    }

    /// <summary>
    /// Подсчитывает количество вхождений символа в StringBuilder.
    /// </summary>
    /// <param name="sb">StringBuilder.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <returns>Количество найденных вхождений.</returns>
    public static int CountChar(StringBuilder sb, char ch)
    {
        var rc = 0;
        for (int i = 0; i < sb.Length; i++) {
            if (sb[i] == ch) {
                rc++;
            }
        }
        return rc;
    }

    /// <summary>
    /// Подсчитывает количество вхождений любого из указанных символов в текст.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="ch">Набор символов для поиска.</param>
    /// <returns>Количество найденных вхождений.</returns>
    public static int CountAnyChar(string text, params char[] ch)
    {
        return CountAnyChar(text, 0, int.MaxValue, ch);
    }
    /// <summary>
    /// Подсчитывает количество вхождений любого из указанных символов в часть текста.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Количество символов для просмотра от startAt.</param>
    /// <param name="ch">Набор символов для поиска.</param>
    /// <returns>Количество найденных вхождений.</returns>
    public static int CountAnyChar(string text, int startAt, int length, params char[] ch)
    {
        if (string.IsNullOrEmpty(text) || length <= 0 || startAt < 0 || startAt >= text.Length) {
            return 0;
        }

        var count = 0;
        var txtLen= text.Length;
        // The count passed to IndexOfAny is endAt-startAt, so a match outside the requested range
        // is never counted. Matches do not overlap, because the scan resumes one past each hit.
        length    = Math.Min(length, txtLen - startAt);
        var endAt =  startAt + length;
        while (startAt < txtLen) {
            startAt = text.IndexOfAny(ch, startAt, endAt-startAt);
            if (startAt < 0 || startAt >= endAt) {
                break;
            }
            ++count;
            ++startAt;
        }
        return count;
    }
    #endregion Методы
    #region Методы (Равенства)

    /// <summary>
    /// Проверяет, встречается ли подстрока ofWhat в inWhat не менее occurrence раз.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="options">Параметры сравнения.</param>
    /// <param name="occurrence">Требуемое количество вхождений.</param>
    /// <returns>true, если найдено occurrence вхождений; false иначе.</returns>
    [ContractAnnotation("inWhat:null => false; ofWhat:null => false")]
    public static bool HasOccurrences(string inWhat, string ofWhat, CompareOptions options, int occurrence)
    {
        if (string.IsNullOrEmpty(inWhat) || string.IsNullOrEmpty(ofWhat))
            return false;

        int count     = 0;
        int index     = 0;
        int len       = inWhat.Length;
        int ofWhatLen = ofWhat.Length;
        // Stops as soon as the required count is reached. An occurrence of 0 or less still needs
        // one match before it returns true.
        while (index < len && (index = IndexOfWithOptions(inWhat, ofWhat, index, options)) >= 0) {
            ++count;
            if (count >= occurrence) {
                return true;
            }
            index += ofWhatLen;
        }
        return false;
    }

    /// <summary>
    /// Проверяет, содержит ли строка символ не менее occurrence раз.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="occurrence">Требуемое количество вхождений.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <returns>true, если найдено occurrence вхождений; false иначе.</returns>
    public static bool HasCharCount(string text, int occurrence, char ch)
    {
        return HasAnyCharCount(text, 0, int.MaxValue, occurrence, ch);
    }

    /// <summary>
    /// Проверяет, содержит ли StringBuilder символ не менее occurrence раз.
    /// </summary>
    /// <param name="sb">Исходный StringBuilder.</param>
    /// <param name="occurrence">Требуемое количество вхождений.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <returns>true, если найдено occurrence вхождений; false иначе.</returns>
    public static bool HasCharCount(StringBuilder sb, int occurrence, char ch)
    {
        if (sb == null || sb.Length == 0) {
            // An empty or null builder contains zero occurrences, so the result is true only when
            // zero were requested.
            return (occurrence == 0);
        }

        int rc = 0;
        for (int i = 0; i < sb.Length; i++) {
            if (sb[i] == ch) {
                ++rc;
                if (rc >= occurrence) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Проверяет, содержит ли строка символы из списка не менее occurrence раз.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="occurrence">Требуемое количество вхождений.</param>
    /// <param name="ch">Символы для поиска.</param>
    /// <returns>true, если найдено occurrence вхождений; false иначе.</returns>
    [ContractAnnotation("inWhat:null => false; ofWhat:null => false")]
    public static bool HasAnyCharCount(string text, int occurrence, params char[] ch)
    {
        return (HasAnyCharCount(text, 0, int.MaxValue, occurrence, ch));
    }

    /// <summary>
    /// Проверяет, содержит ли часть строки символы из списка не менее occurrence раз.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Количество символов для просмотра от startAt.</param>
    /// <param name="occurrence">Требуемое количество вхождений.</param>
    /// <param name="ch">Символы для поиска.</param>
    /// <returns>true, если найдено occurrence вхождений; false иначе.</returns>
    public static bool HasAnyCharCount(string text, int startAt, int length, int occurrence,
                                       params char[] ch)
    {
        if (string.IsNullOrEmpty(text) || length <= 0 || startAt < 0 || startAt >= text.Length) {
            // An empty or invalid range contains zero occurrences, so the result is true only when
            // occurrence is 0.
            return occurrence == 0;
        }

        var count = 0;
        var len   = text.Length;
        length    = Math.Min(length, len - startAt);
        var endAt = startAt + length;
        while (startAt < len) {
            startAt = text.IndexOfAny(ch, startAt, endAt-startAt);
            if (startAt < 0 || startAt >= endAt) {
                break;
            }
            ++count;
            if (count >= occurrence) {
                return true;
            }
            ++startAt;
        }
        return count >= occurrence;
    }

    /// <summary>
    /// Возвращает индекс n-го (порядкового) вхождения подстроки.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="value">Подстрока для поиска.</param>
    /// <param name="occurrence">Номер вхождения (начиная с 1).</param>
    /// <returns>Индекс вхождения; -1, если не найдено.</returns>
    public static int IndexOfNthOrdinal(string text, string value, int occurrence)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value) || value.Length > text.Length || occurrence <= 0)
            return -1;

        // Each further search starts one past the previous hit, so overlapping matches count. For
        // example, "aaa" with "aa" and occurrence 2 gives 1. Occurrence 1 returns the first hit,
        // and running out of hits before the requested one gives -1.
        int index = text.IndexOf(value, StringComparison.Ordinal);
        while (--occurrence > 0 && index >= 0 && index < text.Length - 1) {
            index = text.IndexOf(value, index + 1, StringComparison.Ordinal);
        }
        return occurrence > 0 ? -1 : index;
    }

    /// <summary>
    /// Возвращает индекс n-го с конца (порядкового) вхождения подстроки, начиная поиск с startAt назад.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="value">Подстрока для поиска.</param>
    /// <param name="occurrence">Номер вхождения (начиная с 1).</param>
    /// <param name="startAt">Позиция, с которой начинается поиск назад.</param>
    /// <returns>Индекс вхождения; -1, если не найдено.</returns>
    public static int LastIndexOfNthOrdinal(string text, string value, int occurrence, int startAt)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value) || value.Length > text.Length || occurrence <= 0)
            return -1;

        // Each further search starts one before the previous hit. An occurrence of 1 returns the
        // last match at or before startAt, and running out of hits before the requested one
        // gives -1.
        int index = text.LastIndexOf(value, startAt, StringComparison.Ordinal);
        while (--occurrence > 0 && index > 0) {
            index = text.LastIndexOf(value, index - 1, StringComparison.Ordinal);
        }
        return occurrence > 0 ? -1 : index;
    }

    /// <summary>
    /// Проверяет, заканчивается ли текст (без учета завершающих пробелов) разрывом строки.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <returns>true, если последним непробельным символом является разрыв строки.</returns>
    [ContractAnnotation("null => false")]
    public static bool EndsWithLineBreak(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;

        // Line-break characters are tested before the whitespace check. A break followed only by
        // trailing spaces or tabs still counts.
        for (int i = text.Length - 1; i >= 0; i--) {
            var ch = text[i];
            if (IsLineBreak(ch)) {
                return true;
            }
            if (!char.IsWhiteSpace(ch)) {
                return false;
            }
        }
        return false;
    }
    #endregion Методы (Равенства)
    #region Методы (Поиски)

    #region IndexOf
    /// <summary>
    /// Ищет первое порядковое вхождение подстроки.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    public static int IndexOfOrdinal(string inWhat, string ofWhat)
    {
        return IndexOfWithOptions(inWhat, ofWhat, 0, CompareOptions.Ordinal);
    }

    /// <summary>
    /// Ищет первое порядковое вхождение подстроки.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    public static int IndexOfOrdinal(string inWhat, string ofWhat, int startAt)
    {
        return IndexOfWithOptions(inWhat, ofWhat, startAt, CompareOptions.Ordinal);
    }

    /// <summary>
    /// Ищет первое порядковое вхождение подстроки.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Максимальное количество символов для проверки.</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    public static int IndexOfOrdinal(string inWhat, string ofWhat, int startAt, int length)
    {
        return IndexOfWithOptions(inWhat, ofWhat, startAt, length, CompareOptions.Ordinal);
    }

    /// <summary>
    /// Ищет вхождение подстроки в строке.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="options">Параметры сравнения.</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    public static int IndexOfWithOptions(string inWhat, string ofWhat, CompareOptions options)
    {
        return IndexOfWithOptions(inWhat, ofWhat, 0, options);
    }

    /// <summary>
    /// Ищет вхождение подстроки в строке.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="options">Параметры сравнения.</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    public static int IndexOfWithOptions(string inWhat, string ofWhat, int startAt, CompareOptions options)
    {
        // With None, the search is ordinal, and IgnoreCase means an ordinal comparison with
        // invariant single-character case folding. Only other flag combinations reach the
        // invariant culture CompareInfo.
        switch (options) {
            case CompareOptions.None:
            case CompareOptions.Ordinal:
                return IndexOfOrdinalCore(inWhat, ofWhat, startAt, -1);
            case CompareOptions.IgnoreCase:
            case CompareOptions.OrdinalIgnoreCase:
                return IndexOfIgnoreCase(inWhat, ofWhat, startAt, -1);
            default: {
                // Returns -1 before CompareInfo.IndexOf can throw on a start position at or past
                // the end.
                return (startAt >= inWhat.Length)
                    ? -1 : InvariantCompareInfo.IndexOf(inWhat, ofWhat, startAt, options);
            }
        }
    }

    /// <summary>
    /// Ищет вхождение подстроки в строке.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Максимальное количество символов для проверки</param>
    /// <param name="options">Параметры сравнения.</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    public static int IndexOfWithOptions(string inWhat, string ofWhat, int startAt, int length, CompareOptions options)
    {
        switch (options) {
            case CompareOptions.None:
            case CompareOptions.Ordinal:
                return IndexOfOrdinalCore(inWhat, ofWhat, startAt, length);
            case CompareOptions.IgnoreCase:
            case CompareOptions.OrdinalIgnoreCase:
                return IndexOfIgnoreCase(inWhat, ofWhat, startAt, length);
            default:
                return InvariantCompareInfo.IndexOf(inWhat, ofWhat, startAt, length, options);
        }
    }

    /// <summary>
    /// Ищет вхождение подстроки в строке, используя порядковое сравнение.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Максимальное количество символов для проверки.</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    private static int IndexOfOrdinalCore(string inWhat, string ofWhat, int startAt, int length)
    {
        if (string.IsNullOrEmpty(inWhat))
            return -1;

        if (ofWhat == null)
            throw new ArgumentNullException(@"pattern");

        if (startAt < 0)
            throw new ArgumentOutOfRangeException(nameof(startAt),@"Less than zero");

        if (length < 0 || ((startAt + length) > inWhat.Length)) {
            length = inWhat.Length - startAt;
        }

        var lenOfWhat = ofWhat.Length;
        if (lenOfWhat == 0 || lenOfWhat > length) {
            return -1;
        }

        if (lenOfWhat == 1) {
            return inWhat.IndexOf(ofWhat[0], startAt, length);
        }

        // The exclusive bound for candidate start positions. It makes sure the comparison at
        // offset + lenOfWhat - 1 never reads past the searched range.
        int len    = startAt + length - lenOfWhat + 1;
        var c0     = ofWhat[0];
        var clast  = ofWhat[lenOfWhat - 1];
        var offset = inWhat.IndexOf(c0, startAt, len-startAt);
        while (offset != -1) {
            // Checks the last character first, which rejects most false candidates before the
            // inner loop runs.
            if (inWhat[offset + lenOfWhat - 1] == clast) {
                var isMatch = true;
                var i       = lenOfWhat - 1;
                while (i >= 1) {
                    if (inWhat[offset + i] != ofWhat[i]) {
                        isMatch = false;
                        break;
                    }
                    --i;
                }
                if (isMatch) {
                    return (offset);
                }
            }
            // Resumes one past the rejected candidate. The count len-offset shrinks as offset
            // grows.
            offset = inWhat.IndexOf(c0, ++offset, len-offset);
        }
        return -1;
    }

    /// <summary>
    /// Для буквы возвращает массив из самой буквы и ее варианта в другом регистре; иначе null.
    /// </summary>
    /// <param name="ch">Входной символ.</param>
    /// <returns>Массив из двух вариантов символа или null.</returns>
    public static char[] CaseVariants(char ch)
    {
        switch (char.GetUnicodeCategory(ch)) {
            case UnicodeCategory.LowercaseLetter:
                {
                    // One buffer is reused per thread. A later call on the same thread overwrites
                    // the array returned here, so a caller must read it before calling again and
                    // must never store it.
                    var arr = _charArray ?? (_charArray = new char[2]);
                    arr[0] = ch;
                    arr[1] = InvariantTextInfo.ToUpper(ch);
                    return (arr);
                }
            case UnicodeCategory.UppercaseLetter:
            case UnicodeCategory.TitlecaseLetter:
                {
                    var arr = _charArray ?? (_charArray = new char[2]);
                    arr[0] = ch;
                    arr[1] = InvariantTextInfo.ToLower(ch);
                    return (arr);
                }
            default:
                return (null);
        }
    }

    /// <summary>
    /// Поиск первого вхождения символа ch без учета регистра
    /// </summary>
    /// <param name="str">Входной текст.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <returns>Первый индекс символа ch.</returns>
    public static int IndexOfCharAnyCase(string str, char ch)
    {
        if (str == null) {
            return (-1);
        }
        var arr = CaseVariants(ch);
        // A non-letter has no case variants, so the search falls back to a plain IndexOf.
        return (arr != null) ? str.IndexOfAny(arr) : str .IndexOf(ch);
    }

    /// <summary>
    /// Поиск первого вхождения символа ch без учета регистра
    /// </summary>
    /// <param name="str">Входной текст.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <param name="startIndex">Позиция, с которой начинается поиск.</param>
    /// <returns>Первый индекс символа ch.</returns>
    public static int IndexOfCharAnyCase(string str, char ch, int startIndex)
    {
        if (str == null) {
            return (-1);
        }
        var arr = CaseVariants(ch);
        return (arr != null) ? str.IndexOfAny(arr, startIndex) : str .IndexOf(ch, startIndex);
    }

    /// <summary>
    /// Поиск первого вхождения символа ch без учета регистра
    /// </summary>
    /// <param name="str">Входной текст.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <param name="startIndex">Позиция, с которой начинается поиск.</param>
    /// <param name="caseVariants">Варианты символа ch в обоих регистрах (или null).</param>
    /// <returns>Первый индекс символа ch.</returns>
    public static int IndexOfCharAnyCase(string str, char ch, int startIndex, out char[] caseVariants)
    {
        if (str == null) {
            caseVariants = null;
            return (-1);
        }
        caseVariants = CaseVariants(ch);
        return (caseVariants != null) ? str.IndexOfAny(caseVariants, startIndex) : str .IndexOf(ch, startIndex);
    }

    /// <summary>
    /// Поиск первого вхождения символа ch без учета регистра
    /// </summary>
    /// <param name="str">Входной текст.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <param name="startIndex">Позиция, с которой начинается поиск.</param>
    /// <param name="count">Количество символов для поиска.</param>
    /// <returns>Первый индекс символа ch.</returns>
    public static int IndexOfCharAnyCase(string str, char ch, int startIndex, int count)
    {
        if (str == null) {
            return (-1);
        }
        var arr = CaseVariants(ch);
        return (arr != null) ? str.IndexOfAny(arr, startIndex, count) : str .IndexOf(ch, startIndex, count);
    }

    /// <summary>
    /// Поиск первого вхождения символа ch без учета регистра
    /// </summary>
    /// <param name="str">Входной текст.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <param name="startIndex">Позиция, с которой начинается поиск.</param>
    /// <param name="count">Количество символов для поиска.</param>
    /// <param name="caseVariants">Варианты символа ch в обоих регистрах (или null).</param>
    /// <returns>Первый индекс символа ch.</returns>
    public static int IndexOfCharAnyCase(string str, char ch, int startIndex, int count, out char[] caseVariants)
    {
        if (str == null) {
            caseVariants = null;
            return (-1);
        }
        caseVariants = CaseVariants(ch);
        return (caseVariants != null) ? str.IndexOfAny(caseVariants, startIndex, count) : str .IndexOf(ch, startIndex, count);
    }

    /// <summary>
    /// Ищет вхождение подстроки в строке, используя порядковое сравнение без учета регистра.
    /// </summary>
    /// <param name="inWhat">Входной текст.</param>
    /// <param name="ofWhat">Подстрока для поиска.</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Максимальное количество символов для проверки.</param>
    /// <param name="wantWholeWords">Пропускать вхождения, которым непосредственно предшествует буква или цифра</param>
    /// <returns>Первый индекс подстроки, если она найдена; -1, если не найдена.</returns>
    private static int IndexOfIgnoreCase(string inWhat, string ofWhat, int startAt, int length, bool wantWholeWords = false)
    {
        if (string.IsNullOrEmpty(inWhat))
            return -1;

        if (ofWhat == null) {
            throw new ArgumentNullException(@"pattern");
        }

        if (startAt < 0) {
            throw new ArgumentOutOfRangeException(nameof(startAt), @"Less than zero");
        }

        if (startAt >= inWhat.Length) {
            return -1;
        }

        if (length < 0 || (startAt + length) > inWhat.Length) {
            length = inWhat.Length - startAt;
        }

        var ofWhatLen = ofWhat.Length;
        if (ofWhatLen == 0 || ofWhatLen > length) {
            return -1;
        }

        // One past the last position where the pattern can still start. For example, with startAt
        // 0, length 10 and a pattern of 3, candidates run from 0 to 7 and len is 8.
        int len    = startAt + length - ofWhatLen + 1;
        var c0     = ofWhat[0];
        char[] alternateChars;
        // Finds the first candidate by its first character in either case. The returned variants
        // are reused below to step to the next candidate without another CaseVariants call.
        var offset = IndexOfCharAnyCase(inWhat, c0, startAt, len-startAt, out alternateChars);
        if (ofWhatLen == 1 || offset < 0) {
            return offset;
        }

        // Skips candidates that sit directly after a letter or digit. It moves forward until a
        // candidate is preceded by a non-word character or the range is exhausted.
        if (wantWholeWords && offset > 0 && char.IsLetterOrDigit(inWhat, offset - 1)) {
            // вхождение внутри слова нам не нужно
            do {
                startAt = offset = offset + 1;
                offset = (alternateChars == null)
                    ? inWhat.IndexOf(c0, startAt, len-startAt)
                    : inWhat.IndexOfAny(alternateChars, startAt, len-startAt);
                if (offset < 0) {
                    return offset;
                }
            } while (char.IsLetterOrDigit(inWhat, offset - 1));
        }

        var clast  = ofWhat[ofWhatLen - 1];
        // The other-case form of the pattern's last character. It serves as a cheap filter before
        // the full backward comparison.
        var clast2 = char.IsLetter(clast) ? (char.IsUpper(clast) ? InvariantTextInfo.ToLower(clast) : InvariantTextInfo.ToUpper(clast)) : clast;
        while (offset != -1) {
            var c = inWhat[offset + ofWhatLen - 1];
            if (c == clast || c == clast2) {
                var isMatch = true;
                var i       = ofWhatLen - 1;
                while (i >= 1) {
                    char chW = ofWhat[i];
                    char chI = inWhat[offset + i];
                    if (chI != chW) {
                        if (char.IsLetter(chW)) {
                            // Two characters match when they are equal or when one is the
                            // invariant other-case form of the other. No culture-specific folding
                            // is applied.
                            if (chI == (char.IsUpper(chW) ? InvariantTextInfo.ToLower(chW) : InvariantTextInfo.ToUpper(chW))) {
                                --i;
                                continue;
                            }
                        }
                        isMatch = false;
                        break;
                    }
                    --i;
                }
                if (isMatch) {
                    return (offset);
                }
            }
            startAt = offset = offset + 1;
            offset = (alternateChars == null)
                ? inWhat.IndexOf(c0, startAt, len-startAt)
                : inWhat.IndexOfAny(alternateChars, startAt, len-startAt);
        }
        return -1;
    }
    #endregion IndexOf

    /// <summary>
    /// Разделяет текст на части до и после первого вхождения подстроки part.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="part">Подстрока-разделитель.</param>
    /// <param name="prevPart">Часть текста перед подстрокой.</param>
    /// <param name="nextPart">Часть текста после подстроки.</param>
    /// <param name="options">параметры сравнения.</param>
    public static void SplitOnce(string text, string part, out string prevPart, out string nextPart, CompareOptions options = CompareOptions.Ordinal)
    {
        if (string.IsNullOrEmpty(text)) {
            prevPart = string.Empty;
            nextPart = string.Empty;
            return;
        }
        if (string.IsNullOrEmpty(part)) {
            prevPart = text;
            nextPart = string.Empty;
            return;
        }

        // Найти разделитель.
        int index = IndexOfWithOptions(text, part, options);
        if (index < 0) {
            prevPart = text;
            nextPart = string.Empty;
        } else if (index == 0) {
            prevPart = string.Empty;
            // When the separator is at position 0, the whole remainder after it becomes nextPart.
            nextPart = text.Substring(index + part.Length);
        } else {
            prevPart = text.Substring(0, index);
            // For example, "key=val" split on "=" gives "key" and "val". A trailing separator
            // gives an empty nextPart.
            nextPart = ((index + part.Length) < text.Length)
                    ? text.Substring(index + part.Length) : string.Empty;
        }
    }

    /// <summary>
    /// Первый непробельный символ в тексте
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <returns>Первый непробельный символ или '\0'.</returns>
    public static char FirstNonWhitespaceChar(string text)
    {
        if (string.IsNullOrEmpty(text))
            return '\0';

        var count = text.Length;
        for (var i = 0; i < count; i++) {
            var ch = text[i];
            if (!char.IsWhiteSpace(ch)) {
                return ch;
            }
        }
        return '\0';
    }

    /// <summary>
    /// Последний непробельный символ в тексте
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <returns>Последний непробельный символ или '\0'.</returns>
    public static char LastNonWhitespaceChar(string text)
    {
        return string.IsNullOrEmpty(text) ? default(char) : LastNonWhitespaceChar(text, 0, text.Length);
    }

    /// <summary>
    /// Последний непробельный символ в части текста
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция начала части.</param>
    /// <param name="length">Длина части от startAt.</param>
    /// <returns>Последний непробельный символ или '\0'.</returns>
    public static char LastNonWhitespaceChar(string text, int startAt, int length)
    {
        // A range that runs past the end gives '\0' here instead of being clamped.
        if (string.IsNullOrEmpty(text) || startAt < 0 || length <= 0 || (startAt + length) > text.Length) {
            return '\0';
        }

        for (var i = (startAt + length) - 1; i >= startAt; i--) {
            var ch = text[i];
            if (!char.IsWhiteSpace(ch)) {
                return ch;
            }
        }
        return '\0';
    }

    /// <summary>
    /// Находит первое вхождение символа в StringBuilder.
    /// </summary>
    /// <param name="sb">Исходный StringBuilder.</param>
    /// <param name="ch">Символ для поиска.</param>
    /// <returns>Индекс символа в sb; -1, если символ не найден.</returns>
    public static int IndexOfChar(StringBuilder sb, char ch)
    {
        var count = sb.Length;
        for (var i = 0; i < count; i++) {
            if (sb[i] == ch) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Находит первую цифру в строке.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <returns>Индекс первой цифры; -1, если цифр нет.</returns>
    public static int FindFirstDigit(string text)
    {
        if (string.IsNullOrEmpty(text))
            return -1;

        var count = text.Length;
        for (var i = 0; i < count; i++) {
            if (char.IsDigit(text[i])) {
                return (i);
            }
        }
        return -1;
    }

    /// <summary>
    /// Индекс последнего непробельного символа в строке.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <returns>Индекс последнего непробельного символа; -1, если таких нет.</returns>
    public static int LastNonWhitespaceIndex(string text)
    {
        if (string.IsNullOrEmpty(text))
            return -1;

        for (int i = text.Length - 1; i >= 0; i--) {
            if (!char.IsWhiteSpace(text[i])) {
                return i;
            }
        }
        return (-1);
    }

    /// <summary>
    /// Индекс последнего непробельного символа в части строки.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция начала части.</param>
    /// <param name="length">Длина части от startAt.</param>
    /// <returns>Индекс последнего непробельного символа; -1, если таких нет.</returns>
    public static int LastNonWhitespaceIndexIn(string text, int startAt, int length)
    {
        // A range that runs past the end gives -1 here instead of being clamped.
        if (string.IsNullOrEmpty(text) || startAt < 0 || length <= 0 ||
            ((startAt + length) > text.Length)) {
            return -1;
        }

        for (int i = startAt + length - 1; i >= startAt; i--) {
            if (!char.IsWhiteSpace(text[i])) {
                return (i);
            }
        }
        return (-1);
    }

    /// <summary>
    /// Проверяет, является ли строка null, пустой или состоящей из пробелов.
    /// </summary>
    [ContractAnnotation("s:null => true")]
    public static bool IsBlank(string text)
    {
        return string.IsNullOrWhiteSpace(text);
    }

    /// <summary>
    /// Проверяет, состоит ли часть строки только из пробелов.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция начала части.</param>
    /// <param name="length">Длина части от startAt.</param>
    /// <returns>true, если в части нет непробельных символов.</returns>
    [ContractAnnotation("s:null => true")]
    public static bool IsBlankRange(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text))
            return true;

        // Unlike the counting helpers, this method rejects an out-of-range startAt or a negative
        // length instead of clamping them.
        if (startAt < 0 || startAt >= text.Length) {
            throw new ArgumentOutOfRangeException(nameof(startAt));
        }
        if (length < 0) {
            throw new ArgumentOutOfRangeException(nameof(length));
        }
        if (length == 0) {
            return true;
        }

        // The sum is computed in long so that a length near int.MaxValue cannot overflow before it
        // is clamped to the text length.
        var endAt = (int)Math.Min((long)startAt + length, text.Length);
        for (var i = startAt; i < endAt; i++) {
            if (!char.IsWhiteSpace(text[i])) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Проверяет, является ли StringBuilder null, пустым или состоящим из пробелов.
    /// </summary>
    [ContractAnnotation("sb:null => true")]
    public static bool IsBlank(StringBuilder sb)
    {
        if (sb == null || sb.Length == 0) {
            return true;
        }

        var count = sb.Length;
        for (var i = 0; i < count; i++) {
            if (!char.IsWhiteSpace(sb[i])) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Проверяет, что в тексте нет прописных букв.
    /// </summary>
    [ContractAnnotation("text:null => true")]
    public static bool IsLowerCaseOnly(string text)
    {
        if (text == null) {
            return true;
        }

        var count = text.Length;
        for (var i = 0; i < count; i++) {
            if (char.IsUpper(text[i])) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Проверяет, что в тексте нет строчных букв.
    /// </summary>
    [ContractAnnotation("text:null => true")]
    public static bool IsUpperCaseOnly(string text)
    {
        if (text == null) {
            return true;
        }

        var count = text.Length;
        for (var i = 0; i < count; i++) {
            if (char.IsLower(text[i])) {
                return false;
            }
        }
        return true;
    }
    #endregion Методы (Поиски)
    #region Void Методы

    /// <summary>
    /// Объединяет список строк с указанным разделителем.
    /// </summary>
    /// <param name="sep">Разделитель.</param>
    /// <param name="list">Список строк для объединения.</param>
    /// <returns>Объединенные строки списка, разделенные sep.</returns>
    [ContractAnnotation("=> notnull")]
    public static string JoinWith(string sep, List<string> list)
    {
        if (list == null || list.Count == 0) {
            return string.Empty;
        }
        if (list.Count == 1) {
            return list[0];
        }
        if (sep == null) {
            sep = string.Empty;
        }
        return string.Join(sep, list.ToArray());
    }

    /// <summary>
    /// Объединяет массив строк с указанным разделителем.
    /// </summary>
    /// <param name="sep">Разделитель.</param>
    /// <param name="strArray">Массив строк для объединения.</param>
    /// <returns>Объединенные строки массива, разделенные sep.</returns>
    [ContractAnnotation("=> notnull")]
    public static string JoinWith(string sep, string[] strArray)
    {
        return (JoinWith(sep, strArray, false));
    }

    /// <summary>
    /// Объединяет массив строк с указанным разделителем.
    /// </summary>
    /// <param name="sep">Разделитель.</param>
    /// <param name="strArray">Массив строк для объединения.</param>
    /// <param name="skipListEmpties">Пропускать ли пустые элементы массива.</param>
    /// <returns>Объединенные строки массива, разделенные sep.</returns>
    [ContractAnnotation("=> notnull")]
    public static string JoinWith(string sep, string[] strArray, bool skipListEmpties)
    {
        if (strArray == null || strArray.Length == 0) {
            return string.Empty;
        }
        if (strArray.Length == 1) {
            return strArray[0];
        }
        if (sep == null) {
            sep = string.Empty;
        }
        if (skipListEmpties) {
            // Empty and null entries are removed only after the single-element shortcut above.
            strArray = WithoutEmptyEntries(strArray);
        }
        return string.Join(sep, strArray);
    }

    /// <summary>
    /// Удаляет все null или пустые элементы из массива.
    /// </summary>
    /// <param name="strArray">Исходный массив.</param>
    /// <returns>Массив без пустых элементов.</returns>
    [ContractAnnotation("null => null; notnull => notnull")]
    public static string[] WithoutEmptyEntries(string[] strArray)
    {
        int nonEmpties = 0;
        int count      = strArray.Length;
        for (int i = 0; i < count; i++) {
            if (!string.IsNullOrEmpty(strArray[i])) {
                ++nonEmpties;
            }
        }

        // A new array is built only when something was removed. Otherwise the same instance is
        // returned.
        if (nonEmpties != strArray.Length) {
            string[] arrayDup = new string[nonEmpties];
            for (int i = 0, j = 0; i < count && j < nonEmpties; i++) {
                string str = strArray[i];
                if (!string.IsNullOrEmpty(str)) {
                    arrayDup[j++] = str;
                }
            }
            strArray = arrayDup;
        }

        return (strArray);
    }

    /// <summary>
    /// Индекс следующей буквы или цифры в тексте.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <returns>Индекс буквы или цифры; -1, если не найдено.</returns>
    public static int IndexOfLetterOrDigit(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return (-1);
        }
        return IndexOfLetterOrDigitCore(text, startAt, text.Length - startAt, false);
    }

    /// <summary>
    /// Индекс следующей буквы или цифры в тексте.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Длина области поиска от startAt.</param>
    /// <returns>Индекс буквы или цифры; -1, если не найдено.</returns>
    public static int IndexOfLetterOrDigit(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return (-1);
        }
        return (IndexOfLetterOrDigitCore(text, startAt, length, false));
    }

    /// <summary>
    /// Индекс следующей буквы или цифры в тексте.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Длина области поиска от startAt.</param>
    /// <param name="stopAtLineBreak">Прекратить поиск на разрыве строки.</param>
    /// <returns>Индекс буквы или цифры; -1, если не найдено.</returns>
    public static int IndexOfLetterOrDigitCore(string text, int startAt, int length, bool stopAtLineBreak)
    {
        if (string.IsNullOrEmpty(text))
            return -1;

        // The last index is computed in long and clamped to the last character, so length
        // int.MaxValue is allowed. startAt itself is not validated here.
        var endAt = (int)Math.Min((long)(text.Length - 1), (long)startAt + length - 1);
        for (var i = startAt; i <= endAt; i++) {
            var ch = text[i];
            if (char.IsLetterOrDigit(ch)) {
                return i;
            }
            if (stopAtLineBreak && IsLineBreak(ch)) {
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Индекс первого символа, который не является буквой или цифрой.
    /// </summary>
    public static int IndexOfNonLetterOrDigit(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfNonLetterOrDigitCore(text, 0, text.Length);
    }

    /// <summary>
    /// Индекс следующего символа, который не является буквой или цифрой, начиная с startAt.
    /// </summary>
    public static int IndexOfNonLetterOrDigit(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfNonLetterOrDigitCore(text, startAt, text.Length - startAt);
    }

    /// <summary>
    /// Индекс следующего символа, который не является буквой или цифрой, в части текста.
    /// </summary>
    public static int IndexOfNonLetterOrDigitCore(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }

        var endAt = (int)Math.Min((long)(text.Length - 1), (long)startAt + length - 1);
        for (var i = startAt; i <= endAt; i++) {
            if (!char.IsLetterOrDigit(text[i])) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Индекс следующего разрыва строки, начиная с startAt.
    /// </summary>
    public static int IndexOfLineBreak(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfLineBreak(text, startAt, text.Length - startAt);
    }

    /// <summary>
    /// Индекс следующего разрыва строки в части текста.
    /// </summary>
    public static int IndexOfLineBreak(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        // Clamps length to the text after startAt, so a large length is safe.
        length = Math.Min(length, text.Length - startAt);
        return text.IndexOfAny(LineBreakChars, startAt, length);
    }

    /// <summary>
    /// Индекс начала строки, содержащей позицию index.
    /// </summary>
    public static int LineStartBefore(string text, int index)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        if (index <= 0) {
            return 0;
        }
        // The search includes index itself. When text[index] is a break, the result is index + 1,
        // the start of the following line.
        var lineBreak = text.LastIndexOfAny(LineBreakChars, index);
        if (lineBreak < 0) {
            return 0;
        }
        lineBreak++;
        return lineBreak;
    }

    /// <summary>
    /// Индекс начала следующей строки после startAt.
    /// </summary>
    public static int NextLineStart(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return NextLineStartIn(text, startAt, text.Length - startAt);
    }

    /// <summary>
    /// Индекс начала следующей строки в части текста; -1, если его нет.
    /// </summary>
    public static int NextLineStartIn(string text, int startAt, int length)
    {
        var index = IndexOfLineBreak(text, startAt, length);
        if (index == -1) {
            return -1;
        }
        // A CR-LF pair counts as one break, but only if the '\n' lies inside the searched region.
        if (text[index] == '\r' && index + 1 < startAt + length && text[index + 1] == '\n') {
            index++;
        }
        index++;
        // Returns -1 when the next line would start at or after the end of the region. For
        // example, a text ending in a break has no next line start.
        if (index >= startAt + length) {
            return -1;
        }
        return index;
    }

    /// <summary>
    /// Индекс следующего непробельного символа, начиная с startAt.
    /// </summary>
    public static int IndexOfNonWhitespace(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfNonWhitespaceCore(text, startAt, text.Length - startAt, false);
    }

    /// <summary>
    /// Индекс следующего непробельного символа в части текста.
    /// </summary>
    public static int IndexOfNonWhitespace(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfNonWhitespaceCore(text, startAt, length, false);
    }

    /// <summary>
    /// Индекс следующего непробельного символа в части текста.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Длина области поиска от startAt.</param>
    /// <param name="stopAtLineBreak">Прекратить поиск на разрыве строки.</param>
    public static int IndexOfNonWhitespaceCore(string text, int startAt, int length, bool stopAtLineBreak)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }

        var endAt = (int)Math.Min((long)(text.Length - 1), (long)startAt + length - 1);
        for (var i = startAt; i <= endAt; i++) {
            var ch = text[i];
            if (!char.IsWhiteSpace(ch)) {
                return i;
            }
            if (stopAtLineBreak && IsLineBreak(ch)) {
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Индекс открывающего тега (без учета регистра), начиная с startAt.
    /// </summary>
    public static int IndexOfOpenTag(string text, string tag, int startAt = 0)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfOpenTagCore(text, tag, startAt, text.Length - startAt);
    }

    /// <summary>
    /// Индекс открывающего тега (без учета регистра) в части текста.
    /// </summary>
    public static int IndexOfOpenTagCore(string text, string tag, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(tag)) {
            return -1;
        }
        if (startAt < 0 || startAt >= text.Length) {
            throw new ArgumentOutOfRangeException(nameof(startAt));
        }
        if (length < 0 || length > text.Length - startAt) {
            length = text.Length - startAt;
        }

        var endAt   = startAt + length;
        var openTag = "<" + tag;
        while (true) {
            // A match counts as a tag only when '>' or whitespace follows the name. So for tag
            // "b", "<br>" is skipped and "<b>" or "<b class" is found.
            startAt = IndexOfWithOptions(text, openTag, startAt, endAt - startAt, CompareOptions.OrdinalIgnoreCase);
            if (startAt < 0) {
                return -1;
            }
            var after = startAt + openTag.Length;
            // A match that ends exactly at the region end has no following character to check, so
            // it is rejected.
            if (after >= endAt) {
                return -1;
            }
            var ch = text[after];
            if (ch == '>' || char.IsWhiteSpace(ch)) {
                return startAt;
            }
            startAt = after;
        }
    }

    /// <summary>
    /// Индекс закрывающего тега (без учета регистра), начиная с startAt.
    /// </summary>
    public static int IndexOfCloseTag(string text, string tag, int startAt = 0)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfCloseTagCore(text, tag, startAt, text.Length - startAt);
    }

    /// <summary>
    /// Индекс закрывающего тега (без учета регистра) в части текста.
    /// </summary>
    public static int IndexOfCloseTagCore(string text, string tag, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(tag)) {
            return -1;
        }
        if (startAt < 0 || startAt >= text.Length) {
            throw new ArgumentOutOfRangeException(nameof(startAt));
        }
        if (length < 0 || length > text.Length - startAt) {
            length = text.Length - startAt;
        }

        var endAt    = startAt + length;
        var closeTag = "</" + tag;
        while (true) {
            // The close-tag rule is the same as for open tags: "</" + tag must be followed by '>'
            // or whitespace.
            startAt = IndexOfWithOptions(text, closeTag, startAt, endAt - startAt, CompareOptions.OrdinalIgnoreCase);
            if (startAt < 0) {
                return -1;
            }
            var after = startAt + closeTag.Length;
            if (after >= endAt) {
                return -1;
            }
            var ch = text[after];
            if (ch == '>' || char.IsWhiteSpace(ch)) {
                return startAt;
            }
            startAt = after;
        }
    }

    /// <summary>
    /// Индекс следующего пробельного символа, начиная с startAt.
    /// </summary>
    public static int IndexOfWhitespace(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfWhitespace(text, startAt, text.Length - startAt);
    }

    /// <summary>
    /// Индекс следующего пробельного символа в части текста.
    /// </summary>
    public static int IndexOfWhitespace(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        if (startAt < 0 || startAt >= text.Length) {
            throw new ArgumentOutOfRangeException(nameof(startAt));
        }
        if (length < 0 || length > text.Length - startAt) {
            length = text.Length - startAt;
        }

        var endAt = startAt + length;
        for (var i = startAt; i < endAt; i++) {
            if (char.IsWhiteSpace(text[i])) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Ищет подстроку в тексте, очищенном от лишних пробелов и обрамляющих знаков,
    /// и возвращает позицию и длину найденного фрагмента в исходном тексте.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="value">Подстрока для поиска.</param>
    /// <param name="comparison">Тип сравнения.</param>
    /// <param name="length">Длина найденного фрагмента в исходном тексте.</param>
    /// <returns>Индекс в исходном тексте; -1, если не найдено.</returns>
    public static int IndexOfUnformatted(string text, string value, StringComparison comparison, out int length)
    {
        length = 0;
        if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value)) {
            return -1;
        }

        PairList<int, int> removed;
        // The search runs on the condensed text, and the hit is then mapped back. The returned
        // length grows by any removed runs that fall inside the match.
        var index = CondenseSpacesTracked(text, out removed).IndexOf(value, comparison);
        length = value.Length;
        ShiftForRemovedRanges(ref index, ref length, removed);
        return index;
    }

    /// <summary>
    /// Индекс следующего непробельного символа, начиная с startAt.
    /// </summary>
    public static int FirstNonWhitespaceFrom(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return FirstNonWhitespaceFrom(text, startAt, text.Length - startAt);
    }

    /// <summary>
    /// Индекс следующего непробельного символа в части текста.
    /// </summary>
    public static int FirstNonWhitespaceFrom(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        if (length <= 0) {
            return -1;
        }

        // startAt + length is computed in int here, so the callers pass bounded lengths.
        var endAt = Math.Min(text.Length - 1, startAt + length - 1);
        for (var i = startAt; i <= endAt; i++) {
            if (!char.IsWhiteSpace(text[i])) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Индекс следующего символа, не входящего в набор chars, начиная с startAt.
    /// </summary>
    public static int IndexOfNotAnyChar(string text, int startAt, params char[] chars)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return IndexOfNotAnyChar(text, startAt, text.Length - startAt, chars);
    }

    /// <summary>
    /// Индекс следующего символа, не входящего в набор chars, в части текста.
    /// </summary>
    public static int IndexOfNotAnyChar(string text, int startAt, int length, params char[] chars)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        if (length <= 0) {
            return -1;
        }

        var endAt = Math.Min(text.Length - 1, startAt + length - 1);
        for (var i = startAt; i <= endAt; i++) {
            if (Array.IndexOf(chars, text[i]) == -1) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Индекс последнего непробельного символа в тексте.
    /// </summary>
    public static int LastNonWhitespaceFromEnd(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return LastNonWhitespaceBackward(text, text.Length - 1, text.Length);
    }

    /// <summary>
    /// Индекс последнего непробельного символа не дальше позиции startAt.
    /// </summary>
    public static int LastNonWhitespaceAt(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        // The search length is startAt + 1, so the backward scan can reach index 0.
        return LastNonWhitespaceBackward(text, startAt, startAt + 1);
    }

    /// <summary>
    /// Ищет назад от startAt непробельный символ в пределах length символов.
    /// </summary>
    public static int LastNonWhitespaceBackward(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        if (length <= 0) {
            return -1;
        }

        // Scans backward from startAt over at most length characters, stopping at index 0.
        var endAt = Math.Max(0, startAt - length + 1);
        for (var i = startAt; i >= endAt; i--) {
            if (!char.IsWhiteSpace(text[i])) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Ищет назад от startAt символ, не входящий в набор chars.
    /// </summary>
    public static int LastIndexNotAnyChar(string text, int startAt, params char[] chars)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return LastIndexNotAnyChar(text, startAt, startAt + 1, chars);
    }

    /// <summary>
    /// Ищет назад от startAt символ, не входящий в набор chars, в пределах length символов.
    /// </summary>
    public static int LastIndexNotAnyChar(string text, int startAt, int length, params char[] chars)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        if (length <= 0) {
            return -1;
        }

        var endAt = Math.Max(0, startAt - length + 1);
        for (var i = startAt; i >= endAt; i--) {
            if (Array.IndexOf(chars, text[i]) == -1) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Ищет назад от startAt букву или цифру.
    /// </summary>
    public static int LastLetterOrDigitIndex(string text, int startAt)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return LastLetterOrDigitIndexCore(text, startAt, int.MaxValue, false);
    }

    /// <summary>
    /// Ищет назад от startAt букву или цифру в пределах length символов.
    /// </summary>
    public static int LastLetterOrDigitIndex(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        return LastLetterOrDigitIndexCore(text, startAt, length, false);
    }

    /// <summary>
    /// Ищет назад от startAt букву или цифру в пределах length символов.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="startAt">Позиция, с которой начинается поиск.</param>
    /// <param name="length">Длина области поиска.</param>
    /// <param name="stopAtLineBreak">Прекратить поиск на разрыве строки.</param>
    public static int LastLetterOrDigitIndexCore(string text, int startAt, int length, bool stopAtLineBreak)
    {
        if (string.IsNullOrEmpty(text)) {
            return -1;
        }
        if (startAt < 0 || startAt >= text.Length) {
            throw new ArgumentOutOfRangeException(nameof(startAt));
        }

        // length may be int.MaxValue. Because startAt is non-negative, the subtraction cannot
        // overflow, and the bound is clamped to 0.
        var endAt = Math.Max(0, startAt - length + 1);
        for (var i = startAt; i >= endAt; i--) {
            var ch = text[i];
            if (char.IsLetterOrDigit(ch)) {
                return i;
            }
            if (stopAtLineBreak && IsLineBreak(ch)) {
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Проверяет, есть ли непробельные символы до начала следующей строки.
    /// </summary>
    [ContractAnnotation("text:null => true")]
    public static bool HasContentOnLine(string text, int startAt)
    {
        // Content exists when the first non-space character comes before the next line's start,
        // or anywhere after startAt on the last line, which has no next line start.
        var index = IndexOfNonWhitespace(text, startAt);
        var nextLineStart = NextLineStart(text, startAt);
        return index != -1 && (nextLineStart == -1 || index < nextLineStart);
    }

    /// <summary>
    /// Является ли символ разрывом строки.
    /// </summary>
    /// <param name="c">Символ для проверки.</param>
    /// <returns>true, если символ является разрывом строки; false иначе.</returns>
    public static bool IsLineBreak(char c)
    {
        return Array.IndexOf(LineBreakChars, c) != -1;
    }

    /// <summary>
    /// Обрезает текст до первой и последней буквы или цифры и схлопывает повторные пробелы.
    /// </summary>
    [NotNull]
    public static string CondenseSpaces(string text)
    {
        PairList<int, int> removed;
        return CondenseSpacesCore(text, out removed, false);
    }

    /// <summary>
    /// То же, что CondenseSpaces, но возвращает удаленные участки (позиция, длина).
    /// </summary>
    [NotNull]
    internal static string CondenseSpacesTracked(string text, out PairList<int, int> removed)
    {
        return CondenseSpacesCore(text, out removed, true);
    }

    /// <summary>
    /// The shared worker for CondenseSpaces and CondenseSpacesTracked. The text is trailing-trimmed
    /// first, so every recorded position refers to that trimmed text. Leading and trailing
    /// non-alphanumerics are dropped, and so is every space that directly follows another space.
    /// For example, "  a  b " gives "a b" and, when tracked, the removed ranges (0,2) and (4,1).
    /// </summary>
    [NotNull]
    private static string CondenseSpacesCore(string text, out PairList<int, int> removed, bool track)
    {
        removed = null;
        if (string.IsNullOrEmpty(text)) {
            return string.Empty;
        }

        text = text.TrimEnd();
        var len   = text.Length;
        var start = 0;
        for (; start < len; start++) {
            if (char.IsLetterOrDigit(text[start])) {
                break;
            }
        }
        if (start >= len) {
            return string.Empty;
        }

        var end = len - 1;
        for (; end >= 0; end--) {
            if (char.IsLetterOrDigit(text[end])) {
                break;
            }
        }

        if (track && start > 0) {
            removed = new PairList<int, int> { new Pair<int, int>(0, start) };
        }

        StringBuilder sb = null;
        // Any non-space seed works here. It keeps the first kept character from being treated as
        // part of a space run.
        var prev  = 'A';
        var inRun = false;
        for (var i = start; i <= end; i++) {
            var ch = text[i];
            if (ch == ' ' && prev == ' ') {
                if (track) {
                    // Consecutive extra spaces extend the last recorded range rather than adding a
                    // new one. So three spaces in a row record a single range (i,2).
                    if (inRun) {
                        var last = removed[removed.Count - 1];
                        last.second++;
                        removed[removed.Count - 1] = last;
                    } else {
                        if (removed == null) {
                            removed = new PairList<int, int>();
                        }
                        removed.Add(new Pair<int, int>(i, 1));
                        inRun = true;
                    }
                }
            } else {
                if (sb == null) {
                    sb = new StringBuilder(end - i + 1);
                }
                sb.Append(ch);
                inRun = false;
            }
            prev = ch;
        }

        // Records the trailing non-alphanumeric tail as one range, so that positions after the
        // content still map correctly.
        if (track && end < len - 1) {
            if (removed == null) {
                removed = new PairList<int, int>();
            }
            removed.Add(new Pair<int, int>(end + 1, len - end - 1));
        }

        if (sb != null) {
            return sb.ToString();
        }
        // Reached only when the loop appended nothing.
        return text.Substring(start, end - start + 1);
    }

    /// <summary>
    /// Maps a match found in the condensed text back to the source text. Each removed range is
    /// given as a pair of source position and length, in ascending order. A range that starts at or
    /// before the current index pushes the index right by its length. For example, "  a  b"
    /// condenses to "a b" with removed ranges (0,2) and (4,1). A hit on "b" at 2 moves to 4 and
    /// then to 5, which is the 'b' in the source.
    /// </summary>
    private static void ShiftForRemovedRanges(ref int index, ref int length, PairList<int, int> removed)
    {
        if (removed == null || removed.Count == 0) {
            return;
        }
        for (var i = 0; i < removed.Count; i++) {
            var range = removed[i];
            if (index >= range.first) {
                index = index + range.second;
            } else if (index + length >= range.first + range.second) {
                length = length + range.second;
            }
        }
    }

    /// <summary>
    /// Разбивает текст на строки, удаляя символы разрыва строк.
    /// </summary>
    [NotNull]
    public static List<string> SplitLines(string text)
    {
        return SplitLines(text, false);
    }

    /// <summary>
    /// Разбивает текст на строки, удаляя символы разрыва строк.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="doTrim">Обрезать ли пробелы в каждой строке.</param>
    /// <returns>Строки данного текста.</returns>
    [NotNull]
    public static List<string> SplitLines(string text, bool doTrim)
    {
        if (string.IsNullOrEmpty(text)) {
            return new List<string>(0);
        }
        // The capacity comes from CountLines. It is only an estimate, because that method counts
        // '\n' alone.
        var lines    = new List<string>(CountLines(text));
        var prevEnd  = 0;
        var offset   = 0;
        var textLength = text.Length;
        // Splits on every break form and treats a CR-LF pair as one break. For example, "a\r\nb\n"
        // gives "a", "b" and "".
        while ((offset < textLength) && (offset = text.IndexOfAny(LineBreakChars, offset)) >= 0) {
            // Границы строки без обрамляющих пробелов
            var realStart = prevEnd;
            var realEnd   = offset;
            if (doTrim) {
                // With trimming, whitespace is removed from both ends of the line. If the line is
                // all whitespace, realStart passes realEnd and the line is added as empty.
                while (realStart <= realEnd) {
                    if (!char.IsWhiteSpace(text[realStart])) {
                        break;
                    }
                    ++realStart;
                }
                while (realStart < realEnd) {
                    if (!char.IsWhiteSpace(text[realEnd - 1])) {
                        break;
                    }
                    --realEnd;
                }
            }

            lines.Add(realStart > realEnd ? string.Empty : text.Substring(realStart, realEnd - realStart));
            // Пропустить '\n', следующий за '\r'
            if (text[offset++] == '\r' && offset < textLength && text[offset] == '\n')
                offset++;
            prevEnd = offset;
        }

        if (prevEnd < textLength) {
            var leftover = text.Substring(prevEnd);
            if (doTrim) {
                leftover = leftover.Trim();
            }
            lines.Add(leftover);
        } else if (prevEnd == offset) {
            // Текст заканчивается разрывом строки.
            lines.Add(string.Empty);
        }
        return lines;
    }

    /// <summary>
    /// Обрезает пробелы в каждой строке списка.
    /// </summary>
    /// <param name="strings">Список строк.</param>
    public static void TrimAll(IList<string> strings)
    {
        if (strings == null) {
            return;
        }
        int count = strings.Count;
        for (int i = 0; i < count; ++i) {
            strings[i] = strings[i].Trim();
        }
    }

    /// <summary>
    /// Заменяет повторяющиеся пробелы одиночными.
    /// </summary>
    /// <param name="strText">Входной текст.</param>
    /// <returns>Текст без повторяющихся пробелов.</returns>
    [NotNull]
    public static string CollapseDoubleSpaces(string strText)
    {
        if (string.IsNullOrEmpty(strText))
            return string.Empty;

        // Returns the input instance when it holds no double space.
        if (IndexOfWithOptions(strText, @"  ", CompareOptions.Ordinal) < 0) {
            return (strText);
        }

        int strLen = strText.Length;
        var sb     = new StringBuilder(strLen);
        // Any non-space seed works here, so a leading space is always kept.
        var ch1    = 'A';
        for (var i = 0; i < strLen; i++) {
            var ch = strText[i];
            if (!(ch == ' ' && ch1 == ' ')) {
                sb.Append(ch);
            }
            ch1 = ch;
        }
        return sb.ToString();
    }

    /// <summary>
    /// Заменяет часть StringBuilder другой строкой
    /// </summary>
    /// <param name="sb">StringBuilder.</param>
    /// <param name="index">Индекс начала заменяемой части.</param>
    /// <param name="length">Длина заменяемой части.</param>
    /// <param name="newString">Строка, которая вставляется вместо части от index до index+length</param>
    public static void ReplaceAt(StringBuilder sb, int index, int length, string newString)
    {
        if (sb == null) {
            throw new ArgumentNullException(nameof(sb));
        }
        if (index < 0 || index >= sb.Length) {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        if (index + length > sb.Length) {
            throw new ArgumentOutOfRangeException(nameof(length));
        }

        if (newString == null) {
            newString = string.Empty;
        }

        // The builder is first resized to the new length and then overwritten in place. For
        // example, "abcdef" with index 1, length 2 and "XYZ" gets one space inserted, becoming "a
        // bcdef", and then ends as "aXYZdef".
        if (newString.Length < length) {
            sb.Remove(index, length - newString.Length);
        } else if (newString.Length > length) {
            sb.Insert(index, @" ", newString.Length - length);
        }

        for (int i = index; i < index + newString.Length; i++) {
            sb[i] = newString[i - index];
        }
    }
    #endregion Методы (Void)

    #region Methods (single line)
    /// <summary>
    /// Проверяет, совпадают ли буквы и цифры ofWhat с началом inWhat (прочие символы пропускаются).
    /// </summary>
    /// <param name="inWhat">Входная строка.</param>
    /// <param name="ofWhat">Образец.</param>
    /// <returns>true, если образец совпал.</returns>
    public static bool Matches(string inWhat, string ofWhat)
    {
        int offset;
        return MatchesCore(inWhat, ofWhat, 0, false, out offset);
    }

    /// <summary>
    /// Проверяет, совпадают ли буквы и цифры ofWhat с началом inWhat (прочие символы пропускаются).
    /// </summary>
    /// <param name="inWhat">Входная строка.</param>
    /// <param name="ofWhat">Образец.</param>
    /// <param name="tryMatchCommonLetters">Допускать совпадение прописной и строчной буквы.</param>
    /// <returns>true, если образец совпал.</returns>
    public static bool Matches(string inWhat, string ofWhat, bool tryMatchCommonLetters)
    {
        int offset;
        return MatchesCore(inWhat, ofWhat, 0, tryMatchCommonLetters, out offset);
    }

    /// <summary>
    /// Проверяет, совпадают ли буквы и цифры ofWhat с inWhat, начиная с позиции startAt.
    /// </summary>
    /// <param name="inWhat">Входная строка.</param>
    /// <param name="ofWhat">Образец.</param>
    /// <param name="startAt">Позиция во входной строке.</param>
    /// <param name="tryMatchCommonLetters">Допускать совпадение прописной и строчной буквы.</param>
    /// <returns>true, если образец совпал.</returns>
    public static bool Matches(string inWhat, string ofWhat, int startAt, bool tryMatchCommonLetters)
    {
        int offset;
        return MatchesCore(inWhat, ofWhat, startAt, tryMatchCommonLetters, out offset);
    }

    /// <summary>
    /// Проверяет, совпадают ли буквы и цифры ofWhat с началом inWhat, и возвращает длину совпавшей части.
    /// </summary>
    /// <param name="inWhat">Входная строка.</param>
    /// <param name="ofWhat">Образец.</param>
    /// <param name="offset">Длина совпавшей части inWhat.</param>
    /// <returns>true, если образец совпал.</returns>
    public static bool Matches(string inWhat, string ofWhat, out int offset)
    {
        return (MatchesCore(inWhat, ofWhat, 0, false, out offset));
    }

    /// <summary>
    /// Проверяет, совпадают ли буквы и цифры ofWhat с началом inWhat, и возвращает длину совпавшей части.
    /// </summary>
    /// <param name="inWhat">Входная строка.</param>
    /// <param name="ofWhat">Образец.</param>
    /// <param name="tryMatchCommonLetters">Допускать совпадение прописной и строчной буквы.</param>
    /// <param name="offset">Длина совпавшей части inWhat.</param>
    /// <returns>true, если образец совпал.</returns>
    public static bool Matches(string inWhat, string ofWhat, bool tryMatchCommonLetters, out int offset)
    {
        return (MatchesCore(inWhat, ofWhat, 0, tryMatchCommonLetters, out offset));
    }

    /// <summary>
    /// Проверяет, совпадают ли буквы и цифры ofWhat с inWhat от startAt, и возвращает длину совпавшей части.
    /// </summary>
    /// <param name="inWhat">Входная строка.</param>
    /// <param name="ofWhat">Образец.</param>
    /// <param name="startAt">Позиция во входной строке.</param>
    /// <param name="offset">Длина совпавшей части inWhat.</param>
    /// <returns>true, если образец совпал.</returns>
    public static bool Matches(string inWhat, string ofWhat, int startAt, out int offset)
    {
        return (MatchesCore(inWhat, ofWhat, startAt, false, out offset));
    }

    /// <summary>
    /// Проверяет, совпадают ли буквы и цифры ofWhat с inWhat от startAt; прочие символы обеих строк пропускаются.
    /// </summary>
    /// <param name="inWhat">Входная строка.</param>
    /// <param name="ofWhat">Образец.</param>
    /// <param name="startAt">Позиция во входной строке.</param>
    /// <param name="tryMatchCommonLetters">Допускать совпадение прописной и строчной буквы.</param>
    /// <param name="offset">Длина совпавшей части inWhat.</param>
    /// <returns>true, если образец совпал.</returns>
    public static bool MatchesCore(string inWhat, string ofWhat, int startAt, bool tryMatchCommonLetters, out int offset)
    {
        // MatchesCore walks through the pattern and uses only its letters and decimal digits.
        // Non-letter, non-digit characters in the input are skipped. The first letter or digit in
        // the input that differs from the current pattern character fails the whole match. For
        // example, inWhat "ab-c" against "abc" gives true with offset 4.
        offset = 0;

        if (startAt < 0) {
            return false;
        }

        if (string.IsNullOrEmpty(inWhat) || string.IsNullOrEmpty(ofWhat)) {
            // Две пустые строки считаются совпадающими.
            return string.IsNullOrEmpty(inWhat) && string.IsNullOrEmpty(ofWhat);
        }

        // Shortcut for an exact match. The offset is then the whole length.
        if (startAt == 0 && inWhat == ofWhat) {
            offset = inWhat.Length;
            return true;
        }

        if (startAt >= inWhat.Length) {
            return false;
        }

        int iDef   = 0;
        int iInput = startAt;
        int defCnt = ofWhat.Length;
        int txtCnt = inWhat.Length;
        while (iDef < defCnt) {
            char chDef       = ofWhat[iDef++];
            UnicodeCategory ucDef = char.GetUnicodeCategory(chDef);
            switch (ucDef) {
                // В образце учитываются только буквы и десятичные цифры
                case UnicodeCategory.UppercaseLetter:
                case UnicodeCategory.LowercaseLetter:
                case UnicodeCategory.TitlecaseLetter:
                case UnicodeCategory.ModifierLetter:
                case UnicodeCategory.OtherLetter:
                case UnicodeCategory.DecimalDigitNumber:
                    break;
                default:
                    continue;
            }

            // Поиск соответствующего символа во входной строке
            var matched = false;
            while (!matched && iInput < txtCnt) {
                char chInput = inWhat[iInput++];
                switch (char.GetUnicodeCategory(chInput)) {
                    case UnicodeCategory.UppercaseLetter:
                        // With tryMatchCommonLetters, a lowercase pattern letter also matches its
                        // uppercase form in the input, and the reverse case below works the same
                        // way. Titlecase, modifier and other letters must still match exactly.
                        if ((chDef == chInput) || (tryMatchCommonLetters && (ucDef == UnicodeCategory.LowercaseLetter) && (char.ToUpperInvariant(chDef) == chInput))) {
                            matched = true;
                            break;
                        }
                        return false;
                    case UnicodeCategory.LowercaseLetter:
                        if ((chDef == chInput) ||
                            (tryMatchCommonLetters && (ucDef == UnicodeCategory.UppercaseLetter) && (char.ToUpperInvariant(chInput) == chDef))) {
                            matched = true;
                            break;
                        }
                        return false;
                    case UnicodeCategory.TitlecaseLetter:
                    case UnicodeCategory.ModifierLetter:
                    case UnicodeCategory.OtherLetter:
                    case UnicodeCategory.DecimalDigitNumber:
                        if (chDef == chInput) {
                            matched = true;
                            break;
                        }
                        return false;
                    // Прочие символы входной строки пропускаются.
                    default:
                        continue;
                }
            }
            // Входная строка закончилась раньше образца.
            if (!matched) {
                return false;
            }
        }

        // Counts the input characters consumed from startAt, including skipped punctuation, up to
        // the last matched character.
        offset = iInput - startAt;
        return true;
    }
    #endregion Method (одна линия)
    #region  Методы (Редакция)

    /// <summary>
    /// Возвращает текст между подстрокой start и символом terminator.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="start">Подстрока, после которой начинается результат.</param>
    /// <param name="terminator">Символ, перед которым заканчивается результат.</param>
    /// <returns>Текст между start и terminator или пустая строка.</returns>
    [NotNull]
    public static string TextBetween(string text, string start, char terminator)
    {
        var rc = string.Empty;
        if (string.IsNullOrEmpty(text)) {
            return rc;
        }
        if (string.IsNullOrEmpty(start)) {
            return rc;
        }
        var startIndex = IndexOfOrdinal(text, start);
        if (startIndex == -1) {
            // Начало не найдено - вернуть пустую строку.
            return rc;
        }
        // The result starts right after start and ends before the first terminator found after it.
        // For example, "a[b]c" with "[" and ']' gives "b".
        int index = startIndex + start.Length;
        if (index >= text.Length) {
            // После начала нет текста - вернуть пустую строку.
            return rc;
        }
        int terminatorIndex = text.IndexOf(terminator, index);
        if (terminatorIndex < 0) {
            // Конец не найден - вернуть пустую строку.
            return rc;
        }
        rc = text.Substring(index, terminatorIndex - index);
        return rc;
    }

    /// <summary>
    /// Переводит текст в верхний регистр по инвариантной культуре.
    /// </summary>
    [ContractAnnotation("null => null; notnull => notnull")]
    public static string ToUpperCase(string text)
    {
        return text == null ? null : InvariantTextInfo.ToUpper(text);
    }

    /// <summary>
    /// Преобразует массив байтов в шестнадцатеричную строку в нижнем регистре.
    /// </summary>
    [NotNull]
    public static string ToHex(byte[] bytes)
    {
        if (bytes == null) {
            return string.Empty;
        }

        var count = bytes.Length;
        var sb    = new StringBuilder(count * 2);
        for (var i = 0; i < count; i++) {
            var b = bytes[i];
            // The high nibble is written first, so a byte of 175 gives "af".
            sb.Append(HexDigits[b >> 4]);
            sb.Append(HexDigits[b & 15]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Длина текста без завершающих пробелов.
    /// </summary>
    public static int LengthWithoutTrailingWhitespace(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return 0;
        }
        return LengthWithoutTrailingWhitespace(text, 0, text.Length);
    }

    /// <summary>
    /// Длина части текста от startAt без завершающих пробелов.
    /// </summary>
    public static int LengthWithoutTrailingWhitespace(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return 0;
        }
        if (startAt < 0 || startAt >= text.Length) {
            throw new ArgumentOutOfRangeException(nameof(startAt));
        }

        var last = int.MinValue;
        // The start is computed in long for the same reason. The last variable stays at
        // int.MinValue when the range is all whitespace, and then the result is 0.
        for (var i = (int)Math.Min((long)text.Length, (long)startAt + length) - 1; i >= startAt; i--) {
            if (!char.IsWhiteSpace(text[i])) {
                last = i;
                break;
            }
        }
        if (last < 0) {
            return 0;
        }
        return last - startAt + 1;
    }

    /// <summary>
    /// Длина текста без обрамляющих пробелов.
    /// </summary>
    public static int TrimmedLength(string text)
    {
        if (string.IsNullOrEmpty(text)) {
            return 0;
        }
        return TrimmedLength(text, 0, text.Length);
    }

    /// <summary>
    /// Длина части текста без обрамляющих пробелов.
    /// </summary>
    public static int TrimmedLength(string text, int startAt, int length)
    {
        if (string.IsNullOrEmpty(text)) {
            return 0;
        }

        var first = int.MaxValue;
        var last  = int.MinValue;
        // Finds the first non-space character forward and the last one backward. An all-whitespace
        // range leaves first at int.MaxValue, and then the result is 0.
        var endAt = (int)Math.Min((long)text.Length, (long)startAt + length);
        for (var i = startAt; i < endAt; i++) {
            if (!char.IsWhiteSpace(text[i])) {
                first = i;
                break;
            }
        }
        for (var i = endAt - 1; i >= first; i--) {
            if (!char.IsWhiteSpace(text[i])) {
                last = i;
                break;
            }
        }
        if (first != int.MaxValue) {
            return last - first + 1;
        }
        return 0;
    }

    /// <summary>
    /// Длина содержимого (без обрамляющих пробелов) строки, содержащей позицию index.
    /// </summary>
    public static int WordLength(string text, int index)
    {
        int length;
        FindWordBounds(text, index, out index, out length, true);
        return length;
    }

    /// <summary>
    /// Находит границы строки, содержащей позицию index.
    /// </summary>
    /// <param name="text">Входной текст.</param>
    /// <param name="index">Позиция внутри строки.</param>
    /// <param name="start">Начало строки.</param>
    /// <param name="length">Длина строки.</param>
    /// <param name="trim">Исключить обрамляющие пробелы.</param>
    public static void FindWordBounds(string text, int index, out int start, out int length, bool trim)
    {
        if (string.IsNullOrEmpty(text)) {
            start  = 0;
            length = 0;
            return;
        }

        var len = text.Length;
        var end = index;
        for (; end < len; end++) {
            if (IsLineBreak(text[end])) {
                break;
            }
        }
        // Despite the name, this finds the bounds of the line around index. It scans back to the
        // previous line break and forward to the next one.
        while (index > 0 && !IsLineBreak(text[index - 1])) {
            index--;
        }

        start  = index;
        length = end - index;
        if (trim && length > 0) {
            // With trim, bounds are narrowed to the first and last non-whitespace character. An
            // all-whitespace line gives length 0.
            var last = LastNonWhitespaceBackward(text, start + length - 1, length);
            if (last == -1) {
                length = 0;
                return;
            }
            start  = Math.Max(start, IndexOfNonWhitespace(text, start, length));
            length = last - start + 1;
        }
    }

    /// <summary>
    /// Удаляет небуквенные и нецифровые символы в начале и в конце текста.
    /// </summary>
    [NotNull]
    public static string TrimPunctuation(string text, bool considerParentheses)
    {
        return TrimPunctuationCore(text, true, true, considerParentheses);
    }

    /// <summary>
    /// Удаляет небуквенные и нецифровые символы в начале текста.
    /// </summary>
    [NotNull]
    public static string TrimStartPunctuation(string text, bool considerParentheses = false)
    {
        return TrimPunctuationCore(text, true, false, considerParentheses);
    }

    /// <summary>
    /// Возвращает текст от начала строки с первым непробельным символом до конца строки с последним непробельным символом.
    /// </summary>
    [NotNull]
    public static string ExtractContentBlock(string text)
    {
        if (IsBlank(text)) {
            return string.Empty;
        }

        var start = 0;
        // Widens the content to whole lines. For example, in "\n  ab  \n", first is 3, so start
        // becomes 1. The last non-space is 4, so end becomes 7, giving "  ab  ".
        var first = IndexOfNonWhitespace(text, 0);
        if (first > 0) {
            var lineBreak = text.LastIndexOfAny(LineBreakChars, first);
            if (lineBreak != -1) {
                start = lineBreak + 1;
            }
        }

        var end  = text.Length;
        var last = LastNonWhitespaceFromEnd(text);
        if (last >= 0) {
            var lineBreak = text.IndexOfAny(LineBreakChars, last);
            if (lineBreak != -1) {
                end = lineBreak;
            }
        }

        if (start > 0 || end < text.Length) {
            text = text.Substring(start, end - start);
        }
        return text;
    }

    /// <summary>
    /// Удаляет небуквенные и нецифровые символы в конце текста.
    /// </summary>
    [NotNull]
    public static string TrimEndPunctuation(string text, bool considerParentheses)
    {
        return TrimPunctuationCore(text, false, true, considerParentheses);
    }

    /// <summary>
    /// Удаляет небуквенные и нецифровые символы в начале и/или в конце текста.
    /// </summary>
    /// <param name="text">Входной текст</param>
    /// <param name="trimStart">Обрезать начало.</param>
    /// <param name="trimEnd">Обрезать конец.</param>
    /// <param name="considerParentheses">Сохранять открывающие / закрывающие скобки вокруг текста.</param>
    /// <returns>Обрезанный текст.</returns>
    [NotNull]
    private static string TrimPunctuationCore(string text, bool trimStart, bool trimEnd, bool considerParentheses)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        var len        = text.Length;
        int parenIndex = -1;
        int i          = 0;
        // Scans forward to the first letter or digit. With considerParentheses, it remembers the
        // last opening bracket seen on the way, so that the bracket is kept.
        if (trimStart) {
            for (; i < len; i++) {
                var ch = text[i];
                if (char.IsLetterOrDigit(ch)) {
                    break;
                }
                if (considerParentheses && char.GetUnicodeCategory(text[i]) == UnicodeCategory.OpenPunctuation) {
                    parenIndex = i;
                }
            }
            if (i >= len) {
                return string.Empty;
            }

            // Сохранить открывающую скобку перед текстом
            if (parenIndex >= 0) {
                i = parenIndex;
            }
        }

        int closeParenIndex = -1;
        int j               = len - 1;
        // The end scan works the same way from the back. For example, "- (abc) ." with both sides
        // and considerParentheses gives "(abc)". There i moves from 3 back to 2, and j stops at
        // the ')' at index 6.
        if (trimEnd) {
            for (; j >= 0; j--) {
                var ch = text[j];
                if (char.IsLetterOrDigit(ch)) {
                    break;
                }
                if (considerParentheses && char.GetUnicodeCategory(text[j]) == UnicodeCategory.ClosePunctuation) {
                    closeParenIndex = j;
                }
            }
            // Сохранить закрывающую скобку после текста
            if (closeParenIndex >= 0) {
                j = closeParenIndex;
            }
        }

        // Returns the original instance when nothing was trimmed, which avoids allocating a
        // substring.
        if ((i == 0) && (j == len - 1)) {
            return text;
        }
        return (text.Substring(i, j - i + 1));
    }

    /// <summary>
    /// Возвращает, является ли символ ch типичным символом маркера списка.
    /// </summary>
    public static bool IsBulletChar(char ch)
    {
        // '*', '?', '\x0095' and '•' are accepted directly. Every other character is judged by its
        // Unicode category: dashes, math symbols, other symbols and private-use characters.
        switch (ch) {
            // Явные символы маркеров.
            case '*':
            case '?':
            case '\x0095':
            case '•':
                return true;
            default:
                switch (char.GetUnicodeCategory(ch)) {
                    case UnicodeCategory.PrivateUse:
                    case UnicodeCategory.DashPunctuation:
                    case UnicodeCategory.MathSymbol:
                    case UnicodeCategory.OtherSymbol:
                        return true;
                    default:
                        return false;
                }
        }
    }

    /// <summary>
    /// Возвращает, похож ли текст на маркированный список.
    /// </summary>
    /// <param name="text">Строка для проверки.</param>
    /// <returns>true, если текст выглядит как маркированный список.</returns>
    [ContractAnnotation("null => false")]
    public static bool IsBulletedList(string text)
    {
        if (IsBlank(text))
            return false;

        text = text.Trim();

        var cLines = CountLines(text);
        // A single line counts as a list item only when its first non-space character is a bullet
        // character followed by whitespace. For example, "* item" counts and "*item" does not.
        if (cLines == 1) {
            // Одна строка: маркер, за которым следует пробел.
            int iBullet = IndexOfNonWhitespace(text, 0);
            if (iBullet != -1 && IsBulletChar(text[iBullet]) && iBullet + 1 < text.Length && char.IsWhiteSpace(text[iBullet + 1])) {
                return true;
            }
        } else if (cLines > 1) {
            var arrLines = SplitLines(text);
            for (var indexLine = 0; indexLine < arrLines.Count; indexLine++) {
                var oneLine = arrLines[indexLine];
                var iBullet = IndexOfNonWhitespace(oneLine, 0);
                if (iBullet != -1) {
                    char chBullet = oneLine[iBullet];
                    if (IsBulletChar(chBullet)) {
                        return true;
                    }
                    if (!char.IsLetterOrDigit(chBullet)) {
                        for (var i = indexLine + 1; i < arrLines.Count; i++) {
                            var str = arrLines[i];
                            iBullet = IndexOfNonWhitespace(str, 0);
                            if (iBullet != -1 && str[iBullet] == chBullet) {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Декодирует base64-строку в массив байтов.
    /// </summary>
    /// <param name="text">Текст, который может содержать base64-представление двоичного блока.</param>
    /// <param name="bytes">Декодированные байты.</param>
    /// <returns>true, если декодирование прошло успешно; false иначе.</returns>
    [ContractAnnotation("s:null => false")]
    public static bool TryParseBase64(string text, out byte[] bytes)
    {
        if (!LooksLikeBase64(text)) {
            bytes = null;
            return (false);
        }

        // Any exception from decoding, such as bad padding or a bad length, is turned into a false
        // result with bytes set to null.
        try {
            bytes = Convert.FromBase64String(text);
        } catch {
            bytes = null;
        }
        return (bytes != null);
    }

    /// <summary>
    /// Проверяет по первым и последним символам, похожа ли строка на base64.
    /// </summary>
    /// <param name="text">Текст, который может содержать base64-представление двоичного блока.</param>
    /// <returns>true, если строка похожа на base64.</returns>
    [ContractAnnotation("null => false")]
    private static bool LooksLikeBase64(string text)
    {
        if (IsBlank(text))
            return false;

        int count = Math.Min(text.Length, 20);
        // The leading sample must be entirely made of base64 characters.
        for (int i = 0; i < count; i++) {
            if (!IsBase64Character(text[i])) {
                return false;
            }
        }

        if (text.Length > count) {
            // count becomes the first index of the trailing sample, which covers at most the last
            // 20 characters.
            count     = text.Length - Math.Min(20, count);
            var index = text.Length - 1;
            while (index >= count) {
                if (!IsBase64Character(text[index])) {
                    return false;
                }
                index -= 1;
            }
        }
        return true;
    }

    private static bool IsBase64Character(char ch)
    {
        // The range '/'..'9' covers '/' and the digits 0 to 9, because those code points are
        // contiguous. Whitespace is accepted because Convert.FromBase64String ignores it.
        return ((ch >= 'A') && (ch <= 'Z')) || ((ch >= 'a') && (ch <= 'z')) || ((ch >= '/') && (ch <= '9')) ||
               (ch == '+') ||
               (ch == '=') || char.IsWhiteSpace(ch);
    }
    #endregion (Методы)
}
