/*
 * Holds the app's font family names and font sizes as statics. InitValues fills every size from
 * ModelSettings.ScaleUniform of a base value, multiplying by MobileScale on phones; until it runs,
 * every size reads 0. FontScale steps between Default and Large, and a real change calls
 * MeldaRa.App.Instance.ForceUpdateLanguage.
 */
using Timer = System.Timers.Timer;
using Xamarin.Forms;

namespace BelmeTix
{
    public class RxFonts
    {
		/// <summary>
		/// Names carry no file extension; RxLabelRenderer appends ".ttf" when loading them from
		/// assets.
		/// </summary>
		public static string FontnameThick = "OpenSans-Bold";  
		public static string FontnameThin = "OpenSans";
		public static string FontnameItalic = "OpenSans";
		public static string FontnameTitle = "Nunito-Regular";

		/// <summary>
		/// The backing fields are written only by InitValues.
		/// </summary>
		static int _FontsizeXXL;
		public static int FontsizeXXL { get { return _FontsizeXXL; } }
		static int _FontsizeXL;
		public static int FontsizeXL { get { return _FontsizeXL; } }
		static int _FontsizeL;
        public static int FontsizeL { get { return _FontsizeL; } }
		static int _FontsizeM;
        public static int FontsizeM { get { return _FontsizeM; } }
		static int _FontsizeMPlus;
        public static int FontsizeMPlus { get { return _FontsizeMPlus; } }
		static int _FontsizeS;
        public static int FontsizeS { get { return _FontsizeS; } }
		static int _FontsizeXS;
        public static int FontsizeXS { get { return _FontsizeXS; } }
		static int _FontsizeBtnM;
        public static int FontsizeBtnM { get { return _FontsizeBtnM; } }
		static int _FontsizeTime;
        public static int FontsizeTime { get { return _FontsizeTime; } }
		
		static double _LabelSizeS;
        public static double LabelSizeS { get { return _LabelSizeS; } }
		static double _LabelSizeM;
        public static double LabelSizeM { get { return _LabelSizeM; } }
		static double _EntrySizeM;
        public static double EntrySizeM { get { return _EntrySizeM; } }
		static double _SwitchSizeM;
        public static double SwitchSizeM { get { return _SwitchSizeM; } }
		static double _LabelSizeMPlus;
        public static double LabelSizeMPlus { get { return _LabelSizeMPlus; } }
		static double _LabelSizeL;
        public static double LabelSizeL { get { return _LabelSizeL; } }
		static double _LabelSizeXL;
        public static double LabelSizeXL { get { return _LabelSizeXL; } }

        public enum TScaleSize { Default, Large};
        static TScaleSize _FontScale = TScaleSize.Default;
        public static TScaleSize FontScale
        {
            get
            {
                return _FontScale;
            }
            set
            {
                // Assigning the current value does nothing, so no refresh is triggered.
                if (_FontScale != value)
                {
                    _FontScale = value;
                    MeldaRa.App.Instance.ForceUpdateLanguage();
                }
            }
        }

        /// <summary>
        /// Read only inside InitValues, so a new value takes effect only after InitValues runs
        /// again.
        /// </summary>
        public static double MobileScale = 1.7;


        public static void InitValues()
        {
            // On a phone the sizes are scaled by 1.7. If ScaleUniform(16) returned 16, FontsizeM
            // would be (int)(16 × 1.7) = (int)27.2 = 27, with the cast cutting off the fraction.
            double lVar = (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone) ? MobileScale : 1;

			// FontsizeXXL alone is not multiplied by the phone factor.
			_FontsizeXXL = ModelSettings.ScaleUniform(50);
			_FontsizeXL = (int)(ModelSettings.ScaleUniform(38) * lVar);
			_FontsizeL = (int)(ModelSettings.ScaleUniform(22) * lVar);
			_FontsizeM = (int)(ModelSettings.ScaleUniform(16) * lVar);
			_FontsizeMPlus = (int)(ModelSettings.ScaleUniform(19) * lVar);
			_FontsizeS = (int)(ModelSettings.ScaleUniform(14) * lVar);
            _FontsizeXS = (int)(ModelSettings.ScaleUniform(10) * lVar);
			_FontsizeBtnM = (int)(ModelSettings.ScaleUniform(22) * lVar);
			_FontsizeTime = (int)(ModelSettings.ScaleUniform(20) * lVar);

			// The double sizes keep their fraction instead of being truncated.
			_LabelSizeS = ModelSettings.ScaleUniform(24) * lVar;
			_LabelSizeM = ModelSettings.ScaleUniform(28) * lVar;
			_LabelSizeMPlus = ModelSettings.ScaleUniform(38) * lVar;
			_EntrySizeM = ModelSettings.ScaleUniform(38) * lVar;
			_SwitchSizeM = ModelSettings.ScaleUniform(42) * lVar;
			_LabelSizeL = ModelSettings.ScaleUniform(48) * lVar;
            _LabelSizeXL = ModelSettings.ScaleUniform(60) * lVar;
        }

        /// <summary>
        /// Only moves from Default to Large; at Large it does nothing.
        /// </summary>
        public static void FontScaleUp()
        {
            switch (FontScale)
            {
                case TScaleSize.Default:
                    FontScale = TScaleSize.Large;
                    break;
            }
        }


        /// <summary>
        /// Only moves from Large to Default; at Default it does nothing.
        /// </summary>
        public static void FontScaleDown()
        {
            switch (FontScale)
            {
                case TScaleSize.Large:
                    FontScale = TScaleSize.Default;
                    break;
            }
        }

    }
}
