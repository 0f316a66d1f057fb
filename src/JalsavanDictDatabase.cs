/*
 * Loads a dictionary file into memory and looks words up in it. A header at the start of the file
 * lists letter groups, each with the byte offset of its first entry. A lookup picks a group from
 * the word's letters, then walks entries with a shared byte cursor to find the word, or else its
 * longest prefix that is present. The translation text is then sliced out by counting '~'
 * separators. Jalsavan_LoadDictionary must run before any other call, because every method reads
 * bData and dictHeader. Results come back through ref parameters, and a converter turns the
 * marked-up translation into plain text.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;

namespace RaldaTix
{
    #region 哈希词典结构对象类
    public class JalsavanDictHeader
    {
        public string szDictHeader;	//版标
        public string szVersion;		//版本号
        public string szCompanyName;	//公司名称
        public string szDescription;	//描述
        /// <summary>
        /// Parsed from two hex digits at offset 108, so the count is between 0 and 255.
        /// </summary>
        public int iTotalLetter = 0;		//字母组数目
        /// <summary>
        /// Lookups binary search this array, so the header must list the letters in ascending
        /// order.
        /// </summary>
        public char[] cLetter = null;//字母组数组
        /// <summary>
        /// Byte offsets into bData, parsed from six hex digits per letter.
        /// </summary>
        public int[] iAddress = null;		//对应字母组第一个单词起始地址数组
    }

    public class JalsavanDictData
    {
        public JalsavanDictData()
        {
        }
    }
    #endregion
    #region 自定义哈希词典库类
    public class JalsavanDictDatabase
    {
        /// <summary>
        /// Caps the number of consecutive matching entries that one lookup returns.
        /// </summary>
        private int g_MaxShowVocab = 10;//翻译项目最大显示数目
        public JalsavanDictHeader dictHeader = new JalsavanDictHeader();
        private byte[] bData;//词典内容Ansi格式
        /// <summary>
        /// Cursor into bData shared by all search methods; each search resets it to a group start,
        /// so calls on one instance must not overlap.
        /// </summary>
        private int g_Pointer = 0;//词典指针
        private int g_TotalSize = 0;//词典总长度

        /// <summary>
        /// 读取词典文件到bData，并读取词典头信息
        /// </summary>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public bool Jalsavan_LoadDictionary(string szFileName)
        {
            // The whole file is held in memory and read as single bytes; text is decoded only when
            // a field or chunk is extracted.
            bData = System.IO.File.ReadAllBytes(szFileName);
            g_TotalSize = bData.Length;
            return Jalsavan_GetHeaderInfo();
        }

        private bool Jalsavan_GetHeaderInfo()
        {
            // Fixed layout: 4-byte tag, 8-byte version, 32-byte company, 64-byte description, then
            // a 2-digit hex letter count at 108.
            dictHeader.szDictHeader = Encoding.ASCII.GetString(bData, 0, 4);
            dictHeader.szVersion = Encoding.ASCII.GetString(bData, 4, 8);
            dictHeader.szCompanyName = Encoding.Default.GetString(bData, 12, 32);
            dictHeader.szDescription = Encoding.Default.GetString(bData, 44, 64);
            dictHeader.iTotalLetter = Convert.ToInt16(Encoding.Default.GetString(bData, 108, 2), 16);
            dictHeader.cLetter = new char[dictHeader.iTotalLetter];
            dictHeader.iAddress = new int[dictHeader.iTotalLetter];
            for (int i = 0; i < dictHeader.iTotalLetter; i++)
            {
                // Each letter record is 7 bytes: one character, then a 6-digit hex offset. For
                // example, record 2 has its letter at byte 124 and its offset at bytes 125 to 130.
                dictHeader.cLetter[i] = Encoding.Default.GetString(bData, 110 + i * 7, 1)[0];
                dictHeader.iAddress[i] = Convert.ToInt32(
                    Encoding.Default.GetString(bData, 111 + i * 7, 6), 16);
            }
            // Always returns true; malformed hex makes Convert throw instead.
            return true;
        }

        public bool Jalsavan_FindTranslateFromVocab(ref string szVocab, ref string szTranslate)
        {
            // Only the text before the first inner space is looked up, so "run away" searches
            // "run". szVocab is then replaced by the entry text actually matched.
            szVocab = szVocab.Trim();
            int pos = szVocab.IndexOf(' ');
            //如果单词后面有空格，则截取前面，否则查找原来词典
            if (pos >= 0)
                szVocab = szVocab.Substring(0, pos);
            int idxLetter = FindIndexGroupLetter(szVocab);
            if (idxLetter <= -1)
                return false;

            return FindMatchVocabTranslate(idxLetter, ref szVocab, ref szTranslate);
        }
        /// <summary>
        /// 从词典中查找关键词索引位置
        /// </summary>
        /// <param name="szVocab"></param>
        /// <returns></returns>
        private int FindIndexGroupLetter(string szVocab)
        {
            // Returns a negative value on a miss, because Array.BinarySearch returns the
            // complement of the insertion point when the character is absent.
            int idxLetter = -1;
            if (szVocab.Length == 0)
                return -1;
            //如果以泰文开头
            if (szVocab[0] >= 0x0E01) //Thai:0e01 - 0e2e
            {
                int idx = 0;
                for (; idx < szVocab.Length; idx++)
                {
                    // The first character in the Thai consonant range picks the group; if none is
                    // present, the lookup fails.
                    if (szVocab[idx] >= 0x0E01 && szVocab[idx] <= 0x0E2E)
                        break;
                }
                if (idx >= szVocab.Length)
                    return -1;
                return Array.BinarySearch(
                    dictHeader.cLetter, szVocab[idx]);
            }
            else
            {
                // The first character of the upper-cased word that names a group wins, so leading
                // digits or punctuation are skipped.
                for (int i = 0; i < szVocab.Trim().Length; i++)
                {
                    if ((idxLetter = Array.BinarySearch(
                        dictHeader.cLetter, szVocab.ToUpper().Trim()[i])) > -1)
                        return idxLetter;
                }
            }
            return -1;
        }
        /// <summary>
        /// 根据关键词索引位置查询出对应的关键词和翻译内容
        /// </summary>
        /// <param name="idxLetter"></param>
        /// <param name="szVocab"></param>
        /// <param name="szTranslate"></param>
        /// <returns></returns>
        private bool FindMatchVocabTranslate(
            int idxLetter, ref string szVocab, ref string szTranslate)
        {
            //如果起始字符不是"*"--单词开头，返回错误
            if (bData[dictHeader.iAddress[idxLetter]] != '*')//起始为"*"
                return false;
            // The group must begin with '*'; otherwise the lookup fails before the cursor moves.
            g_Pointer = dictHeader.iAddress[idxLetter];

            int iOrder = 0;//order第i个翻译
            int iShow = 0;//一共有show个翻译语句显示
            FindVocabInfoParameter(
                idxLetter, ref szVocab, ref iOrder, ref iShow);
          
            return FindTranslateInfoParameter(
                idxLetter, iOrder, iShow, ref szTranslate);
        }
        /// <summary>
        /// 从指定关键字索引位置开始查找词典中与关键词匹配的第一条翻译位置，
        /// 记录szVocab,iOrder,iShow等三个参数，为后续查询翻译内容作为条件
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="szVocab"></param>
        /// <param name="iOrder"></param>
        /// <param name="iShow"></param>
        /// <returns></returns>
        private bool FindVocabInfoParameter(
            int idx, ref string szVocab, ref int iOrder, ref int iShow)
        {
            // Comparison is case-insensitive. If the whole word is absent, one trailing character
            // is dropped and the group is rescanned: "cats" falls back to "cat", and iOrder
            // records that entry's 1-based position.
            szVocab = szVocab.ToLower().Trim();
            int tempLen = szVocab.Length;
            string szTemp = "";
            bool bFind = false;
            while (tempLen > 0)
            {
                iOrder = 1;//查找关键词开始地址
                while (GetNextChunkVocab(ref szTemp))
                {
                    //如果没找到，并且已经到了下一个字母，已经不可能有这个关键词，退出循环重新查找关键词，并记录索引
                    if (!bFind && (szVocab[0] + 1) == szTemp.ToLower()[0])
                        break;
                    if (szVocab == szTemp.ToLower())
                    {
                        bFind = true;
                        break;
                    }
                    ++iOrder;
                }
                if (!bFind)
                {
                    --tempLen;
                    //本次索引已经搜索完毕，还没找到匹配关键词，重新从关键词索引位置开始搜索
                    if (tempLen == 0)
                    {
                        // No prefix matched, so the group's first entry is used as the result with
                        // order 1.
                        g_Pointer = dictHeader.iAddress[idx];
                        GetNextChunkVocab(ref szVocab);
                        szTemp = szVocab;
                        iOrder = 1;
                        break;
                    }
                    //从单词的末尾开始删除，重新搜索指针
                    szVocab = szVocab.Substring(0, tempLen);
                    g_Pointer = dictHeader.iAddress[idx];
                }
                else
                {
                    break;//已经找到了
                }
            }
            if (bFind)
                szVocab = szTemp;
            //一共搜索到了多少条符合匹配的词条
            iShow = 1;
            while (GetNextChunkVocab(ref szTemp))
            {
                //如果已经到了下一个字母，已经不可能有这个关键词，退出循环
                if ((szVocab[0] + 1) == szTemp.ToLower()[0])
                    break;
                // From the second loop on, when a chunk contains '-', only the part from the dash
                // onward is compared.
                int iDash = szTemp.IndexOf('-', 0);
                if (iDash != -1)
                    szTemp = szTemp.Substring(iDash);
                // Counts the entries that directly follow the match and have the same text; the
                // first different one stops the count.
                if (szVocab == szTemp.ToLower())
                    ++iShow;
                else
                    break;
            }
            //如果翻译项达到最大数目限制,显示示最大数目条
            if (iShow > g_MaxShowVocab)
                iShow = g_MaxShowVocab;
            return true;
        }
        /// <summary>
        /// 获得词典中下一个块-以vocab为缓冲，定位到下一个块
        /// </summary>
        /// <param name="szChunkVocab"></param>
        /// <returns></returns>
        private bool GetNextChunkVocab(ref string szChunkVocab)
        {
            // A chunk starts after '~' or '\' and runs up to the first marker in szEndChunk; the
            // cursor is left on that end marker.
            const string szStartChunk = "~\\";
            const string szEndChunk = "@!$#%^&\\*\r\n";
            while (g_Pointer < g_TotalSize && szStartChunk.IndexOf((char)bData[g_Pointer]) == -1)//地址到达块开始~\
            {
                // A 0x01 byte makes the scan skip the byte after it as well.
                if (bData[g_Pointer] == 0x01)
                    ++g_Pointer;
                ++g_Pointer;
            }
            ++g_Pointer;
            // Returns false once the data runs out before a complete chunk is found.
            if (g_Pointer >= g_TotalSize)
                return false;

            int iStart = g_Pointer;
            while (szEndChunk.IndexOf((char)bData[g_Pointer]) == -1)
            {
                if (bData[g_Pointer] == 0x01)
                    ++g_Pointer;
                ++g_Pointer;
                if (g_Pointer >= g_TotalSize)
                    return false;
            }
            szChunkVocab = Encoding.Default.GetString(
                bData, iStart, g_Pointer - iStart);
            return true;
        }
        /// <summary>
        /// 上个单词
        /// </summary>
        /// <param name="szChunkVocab"></param>
        /// <returns></returns>
        private bool GetPrevChunkVocab(ref string szChunkVocab)
        {
            // Walks backward across '~' boundaries, then steps back two more tildes so the forward
            // read returns an earlier chunk. Reaching byte 0 returns false.
            while (bData[g_Pointer] != 0x7E && bData[g_Pointer] != 0x5C)//地址到达块开始~\
            {
                while (bData[g_Pointer] != 0x7E && g_Pointer > 0)
                    --g_Pointer;
                if (g_Pointer == 0)
                    return false;
                --g_Pointer;//到上一块再检查
            }
            while (bData[g_Pointer] != 0x7E && g_Pointer > 0)
                --g_Pointer;
            if (g_Pointer == 0)
                return false;

            --g_Pointer;

            while (bData[g_Pointer] != 0x7E && g_Pointer > 0)
                --g_Pointer;
            if (g_Pointer == 0)
                return false;

            --g_Pointer;

            return GetNextChunkVocab(ref szChunkVocab);
        }
        /// <summary>
        /// 获得词典块 ~content~content~~content~~
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="iOrder"></param>
        /// <param name="iShow"></param>
        /// <param name="szTranslate"></param>
        /// <returns></returns>
        private bool FindTranslateInfoParameter(
            int idx, int iOrder, int iShow, ref string szTranslate)
        {

            g_Pointer = dictHeader.iAddress[idx];
            int count = 0;
            // The '~' bytes are counted from the group start. The text begins after the iOrder-th
            // tilde and takes the next iShow tildes, so iOrder 3 with iShow 2 returns entries 3
            // and 4. The text stops at the end of the data if a tilde is missing there.
            while (count < iOrder)
            {
                if (bData[g_Pointer] == 0x7E)
                    count++;
                g_Pointer++;
            }
            count = 0;
            int iAdr = g_Pointer;
            while (count < iShow && g_Pointer < g_TotalSize)
            {
                if (bData[g_Pointer] == 0x7E)
                    count++;
                ++g_Pointer;
            }
            // The leading tilde restores the one consumed while counting, so the result keeps the
            // block format that Jalsavan_ConvertPlainFormat expects.
            szTranslate = "~" + Encoding.Default.GetString(bData, iAdr, g_Pointer - iAdr);
            return true;
        }

        public string Jalsavan_ConvertPlainFormat(string szData)
        {
            string szOut = "";
            // Markers map to layout: '@' and '#' become a space; '!', '%', '^' and '&' become a
            // newline; '$' and '\n' become a newline plus a three-space indent; '~' is dropped.
            // For example, "~cat@n.!a cat" becomes "cat n.", then a new line with "a cat".
            for (int i = 0; i < szData.Length; i++)
            {
                if (szData[i] == '~')
                {
                    continue;//跳过开头
                }
                else if (szData[i] == '@')
                    szOut += " ";
                else if (szData[i] == '!')
                    szOut += Environment.NewLine;
                else if (szData[i] == '#')
                    szOut += " ";
                else if (szData[i] == '$')
                    szOut += Environment.NewLine + "   ";//空三个空格
                else if (szData[i] == '%')
                    szOut += Environment.NewLine;
                else if (szData[i] == '^')
                    szOut += Environment.NewLine;
                else if (szData[i] == '&')
                    szOut += Environment.NewLine;
                else if (szData[i] == '\n')
                    szOut += Environment.NewLine + "   ";//空三个空格
                else
                    szOut += szData[i].ToString();
            }
            return szOut;
        }

        public bool Jalsavan_GetArrayVocab(string szVocab, ref ArrayList aryVocab)
        {
            int iIdx = FindIndexGroupLetter(szVocab);
            if (iIdx <= -1)
                return false;

            g_Pointer = dictHeader.iAddress[iIdx];
            //本字母组的结束地址
            int iEnd = iIdx + 1 == dictHeader.iTotalLetter ? g_TotalSize : dictHeader.iAddress[iIdx + 1];

            szVocab = szVocab.ToLower().Trim();
            // A null list is created; an existing list is appended to, not cleared.
            if (aryVocab == null)
                aryVocab = new ArrayList();
            string szTemp = "";
            while (GetNextChunkVocab(ref szTemp))
            {
                //出了字母范围那么必错,出去
                if (szVocab[0] + 1 == szTemp.ToLower()[0])
                    break;
                // Stops once the cursor passes the group's end offset.
                if (g_Pointer > iEnd - 1)
                    break;
                aryVocab.Add(szTemp);
            }
            return true;
        }
        /// <summary>
        /// Appends every group's entries, in header order, to the same list.
        /// </summary>
        public bool Jalsavan_GetArrayVocab(ref ArrayList aryVocab)
        {
            for (int i = 0; i < dictHeader.iTotalLetter; i++)
                Jalsavan_GetArrayVocab(dictHeader.cLetter[i].ToString(), ref aryVocab);
            return true;
        }

        public int Jalsavan_GetVocabIndex(string szVocab)
        {
            // Exposes the group index; a negative value means no group matched.
            return FindIndexGroupLetter(szVocab);
        }

        public bool Jalsavan_GetArrayLetterGroup(ref ArrayList aryLetterGroup)
        {
            if (aryLetterGroup == null)
                aryLetterGroup = new ArrayList();
            for (int i = 0; i < dictHeader.cLetter.Length; i++)
                aryLetterGroup.Add(dictHeader.cLetter[i]);
            return true;
        }
    }
    #endregion
}
