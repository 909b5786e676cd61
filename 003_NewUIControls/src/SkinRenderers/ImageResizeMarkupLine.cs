using System.Collections.Generic;
using System.Windows.Forms;
using Wintellect.PowerCollections;

namespace NewUIControls.SkinRenderers
{
    /// <summary>
    /// Отвечает за представление информации о изменении размера изображения по одной из осей
    /// </summary>
    public class ImageResizeMarkupLine
    {
        /// <summary>
        /// Контейнер для элементов изображения когда изображение слишком уменьшено
        /// </summary>
        private readonly List<ImageLinePart> _smallPartContainer = new List<ImageLinePart>();

        /// <summary>
        /// Линия разметки элементов
        /// </summary>
        private readonly List<ImageLinePart> _parts;

        /// <summary>
        /// Конечный размер
        /// </summary>
        private int _finalSize;

        /// <summary>
        /// Ось рисования
        /// </summary>
        private readonly Orientation _orientation;

        /// <summary>
        /// Флаг того, что изображение слишком малого размера
        /// </summary>
        private bool _isSmallSize;

        /// <summary>
        /// Начальная линия горизонтальной секторизации
        /// </summary>
        public const int StartLine = 1;

        /// <summary>
        /// Инициализирует класс
        /// </summary>
        public ImageResizeMarkupLine(Orientation orientation)
        {
            _orientation = orientation;
            // Capacity 3 is only an initial size; more parts may be added.
            _parts = new List<ImageLinePart>(3);
        }

        /// <summary>
        /// Флаг того, что изображение слишком малого размера
        /// </summary>
        public bool IsSmallSize
        {
            get { return _isSmallSize; }
        }

        /// <summary>
        /// Часть изображения когда оно имеет мелкий размер
        /// </summary>
        public ImageLinePart SmallPart
        {
            get
            {
                if (!IsSmallSize)
                    return null;
                // Only valid in small mode, where the container holds exactly one part.
                return _smallPartContainer[0];
            }
        }

        /// <summary>
        /// Часть изображения по представленному индексу
        /// </summary>
        public ImageLinePart this[int index]
        {
            get
            {
                if (!IsSmallSize)
                    return _parts[index];
                // In small mode only index 0 exists.
                return _smallPartContainer[index];
            }
        }

        /// <summary>
        /// Число частей
        /// </summary>
        public int Count
        {
            get
            {
                if (!IsSmallSize)
                    return _parts.Count;
                return 1;
            }
        }

        /// <summary>
        /// Текущий размер
        /// </summary>
        public int CurrentSize
        {
            get
            {
                // Sum of the source sizes of all parts, not their final sizes; small mode does not
                // change it.
                int size = 0;

                for (int i = 0; i < _parts.Count; i++)
                {
                    ImageLinePart currentPart = _parts[i];
                    size += currentPart.Size;
                }

                return size;
            }
        }

        /// <summary>
        /// Относительная ось
        /// </summary>
        public Orientation Orientation
        {
            get { return _orientation; }
        }

        /// <summary>
        /// Части изображения
        /// </summary>
        public IEnumerable<ImageLinePart> Parts
        {
            get
            {
                if (!IsSmallSize)
                    return _parts;
                return _smallPartContainer;
            }
        }

        /// <summary>
        /// Конечный размер
        /// </summary>
        public int FinalSize { get { return _finalSize; } }

        /// <summary>
        /// Очищает линию
        /// </summary>
        public void Clear()
        {
            _parts.Clear();
        }

        /// <summary>
        /// Добавляет элемент изображения в секцию
        /// </summary>
        /// <param name="item">Добавляемый элемент</param>
        public void Add(ImageLinePart item)
        {
            _parts.Add(item);
        }

        /// <summary>
        /// Изменяет размер
        /// </summary>
        /// <param name="newSize">Новый размер</param>
        public void Resize(int newSize)
        {
            // Redistributes the change in length among flexible parts in proportion to their
            // source size, leaving fixed parts as they are.
            _finalSize = newSize;

            Pair<int,int> fixedInfo = GetFixedPartsInfo();
            int fixedCount = fixedInfo.First;
            int fixedPartsSize = fixedInfo.Second;
            int flexPartsCount = _parts.Count - fixedCount;

            int currentSize = CurrentSize;
            int flexCurrentSize = currentSize - fixedPartsSize;

            // Example: parts Fixed 10, Flex 20, Flex 30 resized to 100 give flexFinal 90,
            // difference 40, so 13 then 40−13=27; final sizes 10, 33, 57.
            int flexFinalSize = _finalSize - fixedPartsSize;
            int flexDifference = flexFinalSize - flexCurrentSize;

            int usedFromDifference = 0;

            int flexCounter = 0;

            // When fixed parts alone exceed the final size, the parts are left untouched and the
            // single small-mode part is used.
            if (CheckSmallSize(fixedPartsSize, currentSize))
                _parts.ForEach(fd);

            void fd(ImageLinePart part)
            {
                switch (part.ResizeType)
                {
                    case EImagePartResizeType.FlexStretched:
                    case EImagePartResizeType.FlexRepeated:
                        flexCounter++;

                        // Division by zero when flexible sizes sum to 0 gives NaN or infinity in
                        // float, not an exception.
                        float percentage = (float)part.Size / flexCurrentSize;
                        var flexDiff = (int)(flexDifference * percentage);

                        // The last flexible part takes the remainder, so truncation losses still
                        // make the flex total exactly flexFinalSize.
                        if (flexCounter == flexPartsCount)
                            flexDiff = flexDifference - usedFromDifference;

                        part.FinalSize = part.Size + flexDiff;
                        usedFromDifference += flexDiff;
                        break;
                    default:
                        part.FinalSize = part.Size;
                        break;
                }
            }
        }

        private bool CheckSmallSize(int fixedPartsSize, int currentSize)
        {            
            // Small mode only when fixed parts are strictly larger than the final size; equal fits
            // with flexible parts at zero.
            _isSmallSize = fixedPartsSize > _finalSize;

            if (IsSmallSize)
            {
                _smallPartContainer.Clear();
                // One repeated part spanning the whole source, drawn into the final size.
                var tempLinePart = new ImageLinePart(0, currentSize, EImagePartResizeType.FlexRepeated);
                tempLinePart.FinalSize = _finalSize;
                _smallPartContainer.Add(tempLinePart);
            }
            else
            {
                _smallPartContainer.Clear();
            }

            return !IsSmallSize;
        }

        /// <summary>
        /// Получает информацию об элементах не имеющих изменяемый размер в текущей линии
        /// </summary>
        private Pair<int, int> GetFixedPartsInfo()
        {
            int fixedSize = 0;
            int count = 0;

            _parts.ForEach(fe);

            void fe(ImageLinePart part)
            {
                if (part.ResizeType == EImagePartResizeType.Fixed)
                {
                    fixedSize += part.Size;
                    count++;
                }
            }

            // First is the count of fixed parts, Second their total source size.
            return new Pair<int, int>(count, fixedSize);
        }
    }
}
