/*
 * Describes one media file chosen by path. The constructor checks the path, requires the file to
 * exist, sorts its drive into fixed, removable, network or undefined, and takes the content type
 * from MediaExtensions. An empty or null path gives an empty item instead of throwing. The state
 * is fixed once SetSource finishes, but IsMediaExist and IsMediaAvailable query the file system
 * again on every read.
 */
using System;
using System.IO;
using MediaPlayer.Helpers;
using NewHelpers;
using NewHelpers.Logging;

namespace MediaPlayer
{
    public class MediaItem : IMediaItem
    {
        private string _source;
        private string _extension;
        private string _name;

        private EMediaItemSourceType _sourceType = EMediaItemSourceType.Undefined;
        private EContentType _contentType = EContentType.NotSupported;

        public MediaItem(string source)
        {
            SetSource(source);
        }

        /// <summary>
        /// True only for an item built from a null or empty source, because SetSource assigns
        /// ContentType None in no other case.
        /// </summary>
        public bool IsEmpty
        {
            get 
            { 
                return this.ContentType == EContentType.None; 
            }
        }

        public string Name
        {
            get 
            { 
                return _name; 
            }
        }

        public string Source
        {
            get
            {
                return _source;
            }
        }

        public string Extension
        {
            get { return _extension; }
        }

        public EMediaItemSourceType SourceType
        {
            get 
            {
                return _sourceType;
            }
        }

        /// <summary>
        /// Not cached; the file can disappear after construction, so each read checks the disk
        /// again.
        /// </summary>
        public bool IsMediaExist
        {
            get
            {
                return File.Exists(Source);
            }                       
        }

        /// <summary>
        /// Throws FileNotFoundException when the file is missing rather than returning false, so
        /// callers must be ready for the exception. It returns the read-access result only when the
        /// file exists.
        /// </summary>
        public bool IsMediaAvailable
        {
            get 
            {
                if (!IsMediaExist)
                {
                    throw new FileNotFoundException("Can't find Media Item specified", Source);
                }

                return SystemOperation.IsFileAccessAvailable(Source, FileAccess.Read);
            }
        }

        public EContentType ContentType
        {
            get 
            {
                return _contentType;
            }
        }

        /// <summary>
        /// Validates the path in a fixed order: emptiness, invalid characters, then existence. Only
        /// after all three pass does it fill the fields, so a failed call throws before any field
        /// is assigned.
        /// </summary>
        protected void SetSource(string source)
        {
            // Empty input is not an error; every field gets a neutral value and ContentType None
            // marks the item as empty.
            if (string.IsNullOrEmpty(source))
            {
                _source = string.Empty;
                _name = string.Empty;
                _extension = string.Empty;
                _contentType = EContentType.None;
                _sourceType = EMediaItemSourceType.Undefined;
                return;
            }

            // Checked before File.Exists so that a malformed path is reported as an
            // ArgumentException instead of a missing file.
            foreach (var invalidChar in Path.GetInvalidPathChars())
            {
                if (source.Contains(invalidChar.ToString()))
                {
                    throw new ArgumentException(
                        "'source' doesn't represent valid source item. It contains invalid path chars", "source");
                }
            }

            // The file must exist when the item is created; later checks go through IsMediaExist.
            if (!File.Exists(source))
            {
                throw new FileNotFoundException("Specified file doesn't exist", source);
            }

            _source = source.Trim();

            _name = Path.GetFileName(Source);

            try
            {
                // DriveInfo throws ArgumentException for paths that are not a drive letter, such
                // as UNC shares, and the first catch handles that case.
                var drive = new DriveInfo(Source);

                switch (drive.DriveType)
                {
                    case DriveType.Removable:
                    case DriveType.CDRom:
                    case DriveType.Ram:
                        _sourceType = EMediaItemSourceType.LocalRemovable;
                        break;
                    case DriveType.Network:
                        _sourceType = EMediaItemSourceType.Network;
                        break;
                    case DriveType.Unknown:
                        _sourceType = EMediaItemSourceType.Undefined;
                        break;
                    default:
                        _sourceType = EMediaItemSourceType.LocalFixed;
                        break;
                } 
                
            }
            catch (ArgumentException)
            {
                _sourceType = EMediaItemSourceType.LocalFixed;

                if (Source.StartsWith(@"\\"))
                {
                    _sourceType = EMediaItemSourceType.Network;
                }
            }
            catch (Exception ex)
            {
                // Any other failure is logged and leaves the source type undefined instead of
                // failing construction.
                LogWriter.AddException(ex);
                _sourceType = EMediaItemSourceType.Undefined;
            }

            // Extension is stored lower case, so comparisons against it do not depend on how the
            // file name is capitalised.
            _extension = Path.GetExtension(_source).ToLower();
            _contentType = MediaExtensions.CheckExtension(_source);
        }

        public override string ToString()
        {
            return string.Format("Source: {0}, SourceType: {1}, ContentType: {2}", _source, _sourceType, _contentType);
        }
    }
}
