/*
 * Stores format–medium pairs set on a COM data object and hands them back by format. SetData
 * replaces any entry whose format matches and releases the old medium first. GetData gives out a
 * copy, so the stored medium stays owned by this object. Formats match on equal clipboard format,
 * aspect and index plus at least one shared storage-type bit. In-place get and advise connections
 * are not supported; those calls throw or return the HRESULT named by the constants.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace NewHelpers
{
    /// <summary>
    /// A COM data object that keeps what is set on it, such as the shell drag image, and gives it
    /// back by format. On Windows the stored media are native handles: they are copied and
    /// released through ole32.
    /// </summary>
    public class DataObject : IDataObject
    {
        private const int DvEFormatEtc = unchecked((int)0x80040064);
        private const int ENotImpl = unchecked((int)0x80004001);
        private const int OleEAdviseNotSupported = unchecked((int)0x80040003);

        /// <summary>
        /// Searched in order by IndexOf, because a format matches by overlapping storage bits, not
        /// by equality.
        /// </summary>
        private readonly List<KeyValuePair<FORMATETC, STGMEDIUM>> _storage = new List<KeyValuePair<FORMATETC, STGMEDIUM>>();

        public void SetData(ref FORMATETC formatIn, ref STGMEDIUM medium, bool release)
        {
            int index = IndexOf(formatIn);
            if (index >= 0)
            {
                // The replaced medium is released here, or its handles would stay held after the
                // entry is gone.
                Release(_storage[index].Value);
                _storage.RemoveAt(index);
            }
            // With release true the caller's medium is stored as it is and is released by this
            // object later; otherwise a copy is stored and the caller keeps its own.
            _storage.Add(new KeyValuePair<FORMATETC, STGMEDIUM>(formatIn, release ? medium : Copy(medium)));
        }

        public void GetData(ref FORMATETC format, out STGMEDIUM medium)
        {
            int index = IndexOf(format);
            if (index < 0)
                throw Marshal.GetExceptionForHR(DvEFormatEtc);
            // The caller receives its own copy and must release it.
            medium = Copy(_storage[index].Value);
        }

        public int QueryGetData(ref FORMATETC format)
        {
            // 0 is S_OK; a missing format gives DvEFormatEtc instead of throwing.
            return IndexOf(format) >= 0 ? 0 : DvEFormatEtc;
        }

        public IEnumFORMATETC EnumFormatEtc(DATADIR direction)
        {
            var formats = new List<FORMATETC>();
            if (direction == DATADIR.DATADIR_GET)
                _storage.ForEach(pair => formats.Add(pair.Key));
            return new FormatEnumerator(formats);
        }

        public void GetDataHere(ref FORMATETC format, ref STGMEDIUM medium)
        {
            throw Marshal.GetExceptionForHR(ENotImpl);
        }

        public int GetCanonicalFormatEtc(ref FORMATETC formatIn, out FORMATETC formatOut)
        {
            formatOut = formatIn;
            // Returns the input unchanged together with DvEFormatEtc rather than S_OK.
            return DvEFormatEtc;
        }

        public int DAdvise(ref FORMATETC pFormatetc, ADVF advf, IAdviseSink adviseSink, out int connection)
        {
            connection = 0;
            return OleEAdviseNotSupported;
        }

        public void DUnadvise(int connection)
        {
            throw Marshal.GetExceptionForHR(OleEAdviseNotSupported);
        }

        public int EnumDAdvise(out IEnumSTATDATA enumAdvise)
        {
            enumAdvise = null;
            return OleEAdviseNotSupported;
        }

        private int IndexOf(FORMATETC format)
        {
            // The storage types are bit flags, so a stored HGLOBAL | ISTREAM entry matches a
            // request for HGLOBAL alone because the AND is non-zero.
            return _storage.FindIndex(pair => pair.Key.cfFormat == format.cfFormat && (pair.Key.tymed & format.tymed) != 0 &&
                                              pair.Key.dwAspect == format.dwAspect && pair.Key.lindex == format.lindex);
        }

        private static STGMEDIUM Copy(STGMEDIUM medium)
        {
            // Off Windows the struct is returned as it is, so stored and given-out media hold the
            // same values.
            if (!EnvironmentHelper.IsWindows)
                return medium;
            var copy = new STGMEDIUM();
            // A failing copy throws, so no partly filled copy is returned.
            Marshal.ThrowExceptionForHR(CopyStgMedium(ref medium, ref copy));
            return copy;
        }

        private static void Release(STGMEDIUM medium)
        {
            if (EnvironmentHelper.IsWindows)
                ReleaseStgMedium(ref medium);
        }

        [DllImport("ole32.dll")]
        private static extern int CopyStgMedium(ref STGMEDIUM pcstgmedSrc, ref STGMEDIUM pstgmedDest);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);

        /// <summary>
        /// Walks the formats a DataObject holds.
        /// </summary>
        private class FormatEnumerator : IEnumFORMATETC
        {
            private readonly List<FORMATETC> _formats;
            private int _position;

            public FormatEnumerator(List<FORMATETC> formats)
            {
                _formats = formats;
            }

            public int Next(int celt, FORMATETC[] rgelt, int[] pceltFetched)
            {
                int fetched = 0;
                // Copies up to celt formats, starting at the shared position, which advances with
                // each format.
                for (; fetched < celt && _position < _formats.Count; fetched++, _position++)
                    rgelt[fetched] = _formats[_position];
                if (pceltFetched != null && pceltFetched.Length > 0)
                    pceltFetched[0] = fetched;
                // Returns S_OK (0) only when all requested formats were fetched, otherwise S_FALSE
                // (1). With 3 formats, position 2 and celt 2, one is fetched and 1 is returned.
                return fetched == celt ? 0 : 1;
            }

            public int Skip(int celt)
            {
                _position += celt;
                // The position moves even past the end; the call then returns S_FALSE.
                return _position <= _formats.Count ? 0 : 1;
            }

            public int Reset()
            {
                _position = 0;
                return 0;
            }

            public void Clone(out IEnumFORMATETC newEnum)
            {
                // The clone shares the same list but keeps its own position from this point on.
                newEnum = new FormatEnumerator(_formats) { _position = _position };
            }
        }
    }
}
