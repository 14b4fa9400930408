/*
 * Loads and holds the program's card data as process-wide static state. The Cards getter builds it
 * lazily. It creates four info objects, loads a first group of tables, builds the card list from
 * them, then loads a second group, reporting each step to the splash screen when one exists. Any
 * failure leaves the cached list null, so the next read repeats the whole sequence. Other methods
 * download master files through an UpdateForm and AppUpdater pair, list the data files and
 * template names, and match a title against ListNumbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using AboutDialog;
using App.Furigana;
using App.Images;
using Cards;
using Net;

namespace App.Settings
{
    /// <summary>
    /// カード情報ユーティリティ
    /// </summary>
    internal static class CardRepository
    {
        /// <summary>
        /// カード情報
        /// </summary>
        private static CardList _Cards;

        /// <summary>
        /// 一覧番号
        /// </summary>
        public static int[] ListNumbers = new int[] { 6, 7 };

        /// <summary>
        /// 一覧番号に該当したかどうか
        /// </summary>
        public static bool ListNumberMatched;

        /// <summary>
        /// Each table is created when the class is first used and never replaced. The Cards getter
        /// fills them through Load or LoadCards, and GetDataSources returns these same instances.
        /// </summary>
        public static readonly CardEffectTable Effects = new CardEffectTable();
        public static readonly TribeTable Tribes = new TribeTable();
        public static readonly SpecialCardList SpecialCardNames = new SpecialCardList();
        public static readonly RarityTable Rarities = new RarityTable();
        public static readonly EffectTimingList EffectTimings = new EffectTimingList();
        public static readonly FuriganaAnnotator Readings = new FuriganaAnnotator();
        public static readonly ImageSource ImageSources = new ImageSource();
        public static readonly BraveTable Braves = new BraveTable();
        public static readonly SummonConditionTable SummonConditions = new SummonConditionTable();
        public static readonly PrintingCatalog Printings = new PrintingCatalog();
        public static readonly FlavorTextImporter FlavorTexts = new FlavorTextImporter();
        public static readonly EnglishNameImporter EnglishNames = new EnglishNameImporter();
        public static readonly KanaImporter CardReadings = new KanaImporter();
        public static readonly RestrictionTable Restrictions = new RestrictionTable();
        public static readonly UrlCatalog Urls = new UrlCatalog();

        /// <summary>
        /// カード情報
        /// </summary>
        public static CardList Cards
        {
            get
            {
                // Only the first read, or a read after a failed load, runs the sequence below;
                // later reads return the cached list.
                if (_Cards == null)
                {
                    Debug("能力情報初期化");
                    // GeneralAbilityInfos has to exist before LoadCards runs, because LoadCards
                    // ends by calling CardRepository.GeneralAbilityInfos.SortSkills. A retry
                    // replaces all four of these objects.
                    GeneralAbilityInfos = new SkillBook();
                    Debug("構築済み情報初期化");
                    PremadeInfos = new CardRegistry();
                    Debug("ブースター情報初期化");
                    BoosterInfos = new NameCatalog();
                    Debug("ブロックアイコン情報初期化");
                    BlockIconInfos = new NameRegistry();

                    // These tables are loaded before the card list because LoadCards is given
                    // Effects, Tribes, Braves, SummonConditions and Restrictions to build each card.
                    if (!CommonReadCardInfo(Urls, SpecialCardNames, Rarities, EffectTimings, Tribes, Readings, ImageSources,
                            Effects, Braves, SummonConditions, Restrictions))
                    {
                        // The card list is never created in this case, and tables that loaded
                        // before the failing one keep their data.
                        return null;
                    }

                    Debug("カード一覧読出し");
                    _Cards = new CardList();
                    // When LoadCards fails the second group is still read, but the getter returns
                    // null whatever that group's result.
                    if (!_Cards.LoadCards(Effects, Tribes, Braves, SummonConditions, Restrictions))
                    {
                        // 読み込み失敗
                        _Cards = null;
                    }

                    // This second group is loaded after the card list; a failure here clears _Cards
                    // too, so the next call runs the whole sequence again.
                    if (!CommonReadCardInfo(Printings, FlavorTexts, EnglishNames, CardReadings))
                    {
                        // 読み込み失敗
                        _Cards = null;
                        return null;
                    }
                }

                return _Cards;
            }
        }

        /// <summary>
        /// カード種別情報読出し
        /// ※共通処理
        /// </summary>
        /// <param name="cardInfos">カード情報（読出し後に中身が登録される）</param>
        /// <returns>成功：true／失敗：false</returns>
        private static bool CommonReadCardInfo(params ICatalog[] cardInfos)
        {
            // Catalogs load in argument order, and the loop stops at the first Load that returns
            // false; with no arguments the result is true.
            foreach (ICatalog cardInfo in cardInfos)
            {
                Debug($"{cardInfo.Title}読出し");

                if (!cardInfo.Load())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// デバッグ
        /// </summary>
        /// <param name="debugContent">デバッグ内容</param>
        private static void Debug(string debugContent)
        {
            // Without a splash screen the message is dropped, so loading also works when none is
            // shown.
            if (AppServices.Splash == null)
            {
                return;
            }

            AppServices.Splash.Info(debugContent);
        }

        /// <summary>
        /// ブースター情報
        /// </summary>
        public static NameCatalog BoosterInfos
        {
            // Set only by the Cards getter, so this stays null until Cards has been read.
            get;
            private set;
        }

        /// <summary>
        /// 能力情報
        /// </summary>
        public static SkillBook GeneralAbilityInfos
        {
            get;
            private set;
        }

        /// <summary>
        /// 構築済み情報
        /// </summary>
        public static CardRegistry PremadeInfos
        {
            get;
            private set;
        }

        /// <summary>
        /// BLOCKアイコン情報
        /// </summary>
        public static NameRegistry BlockIconInfos
        {
            get;
            private set;
        }

        /// <summary>
        /// カード種別情報一覧を取得する
        /// </summary>
        /// <returns>カード種別情報一覧</returns>
        public static List<CardDataFile> GetDataSources()
        {
            // _Cards is null until Cards has been read once, so calling this earlier
            // puts a null entry first.
            var ret = new List<CardDataFile>();
            ret.Add(_Cards);
            // The card list and all fifteen readonly tables are listed; the four info objects made
            // in the Cards getter are not.
            ret.Add(Effects);
            ret.Add(Tribes);
            ret.Add(SpecialCardNames);
            ret.Add(EffectTimings);
            ret.Add(Readings);
            ret.Add(ImageSources);
            ret.Add(Braves);
            ret.Add(Printings);
            ret.Add(FlavorTexts);
            ret.Add(EnglishNames);
            ret.Add(CardReadings);
            ret.Add(Rarities);
            ret.Add(Restrictions);
            ret.Add(SummonConditions);
            ret.Add(Urls);

            return ret;
        }

        /// <summary>
        /// 名前一覧を取得する
        /// </summary>
        /// <returns>名前一覧</returns>
        public static List<string> GetFilteredNames()
        {
            var templateKinds = new List<TemplateKind>(AppPaths.AllTemplateKinds());
            // Every template kind except TemplateKind.Second is kept, in the order returned.
            templateKinds = templateKinds.FindAll(kind => kind != TemplateKind.Second);
            // Each remaining kind becomes its template file name, one name per kind.
            return templateKinds.ConvertAll(kind => AppPaths.GetTemplateFileName(kind));
        }

        /// <summary>
        /// カード情報取込み
        /// </summary>
        public static bool RunCardImport()
        {
            MasterFileKind[] kinds = AppPaths.AllMasterFileKinds();
            // One file name per master file kind, in the order AllMasterFileKinds returns them, is
            // passed to UpdateFiles.
            string[] names = Array.ConvertAll(kinds, kind => AppPaths.GetMasterFileName(kind));

            var updateForm = new UpdateForm();
            var updater = new AppUpdater();
            // Download progress goes to the form's SetProgress, and status text goes to SetMessage
            // through the Action passed below.
            updater.Progress = new HttpDownloader.ProgressCallback(updateForm.SetProgress);

            updateForm.Show();
            updater.UpdateFiles(new Action<string>(updateForm.SetMessage), names);
            updateForm.Close();

            // Returns Completed as it stands, so true here follows that flag, not plain success.
            return updater.Completed;
        }

        /// <summary>
        /// カード情報更新
        /// </summary>
        public static bool UpdateCardData(string filePath, bool confirm)
        {
            // With confirm false no dialog is shown and the update starts at once; a Cancel answer
            // returns false before anything is downloaded.
            if (confirm)
            {
                // 確認
                var result = MessageBox.Show("カード情報を更新します", "更新確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (result != DialogResult.OK)
                {
                    // キャンセル
                    return false;
                }
            }

            var updateForm = new UpdateForm();
            var updater = new AppUpdater();
            updater.Progress = new HttpDownloader.ProgressCallback(updateForm.SetProgress);

            // If the directories cannot be prepared, false is returned before the form is shown,
            // and the form object made above is not used.
            if (!AppPaths.EnsureDirectories())
            {
                return false;
            }

            updateForm.Show();

            // 進捗実行
            updater.Update(new Action<string>(updateForm.SetMessage), true);
            updateForm.Close();

            // A false Completed ends the update with false.
            if (!updater.Completed)
            {
                return false;
            }

            // A completed update still returns false unless filePath exists afterwards, so true
            // needs both.
            if (!File.Exists(filePath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 一覧番号チェック
        /// </summary>
        /// <param name="title">タイトル</param>
        public static bool TryMatchListNumber(string title)
        {
            // Matches when the trimmed, lower-cased title equals "list " plus an entry of
            // ListNumbers. With {6, 7}, " List 7 " returns true and leaves ListNumberMatched
            // unchanged.
            var ret = Array.Exists(ListNumbers, (a) => ("list " + a.ToString()) == title.Trim().ToLower());

            if (ret)
            {
                return true;
            }

            // Otherwise "list" is removed and the rest parsed. int.TryParse accepts surrounding
            // spaces, so "List 5" gives 5, which is below 6 and sets ListNumberMatched true. "list
            // 9" sets it false, and "abc" leaves it as it was. Either way the method returns
            // false.
            if (int.TryParse(title.ToLower().Replace("list", ""), out var num))
            {
                ListNumberMatched = Array.Exists(ListNumbers, (a) => (num < a));
            }

            return false;
        }
    }
}
