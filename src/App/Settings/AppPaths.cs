/*
 * Resolves the folders the program reads and writes, and the full paths of its master, template
 * and user files. The static constructor builds each folder under the startup directory, lets
 * command-line options replace them, and then calls EnsureDirectories, so first touching any
 * member creates the master, template and user folders. When the template or user folder is new,
 * matching files still in the master folder are moved into it. The Get...FilePath methods join a
 * folder with a name from the matching Get...FileName switch and cache the result per kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Windows.Forms;
namespace App.Settings {
  internal static class AppPaths {
    /// <summary>
    /// ユーザー設定のパス
    /// </summary>
    public static string UserDirectory;
    /// <summary>
    /// カードを保存する設定のパス
    /// </summary>
    public static string TemplateDirectory;
    /// <summary>
    /// マスターのパス
    /// </summary>
    public static string MasterDirectory;
    /// <summary>
    /// カードのキャッシュを保存するフォルダのパス
    /// </summary>
    public static string ImageCacheDirectory;
    /// <summary>
    /// テキストを保存するフォルダのフォルダのパス
    /// </summary>
    public static string TextCacheDirectory;
    /// <summary>
    /// Folder names joined to StartupDirectory to form the default folders.
    /// </summary>
    private static string masterFolderName;
    private static string templateFolderName;
    private static string userFolderName;
    private static string imageCacheFolderName;
    private static string textCacheFolderName;
    /// <summary>
    /// Per-kind path caches filled lazily by the Get...FilePath methods; once a kind is cached, its
    /// path no longer follows later changes to the directory fields.
    /// </summary>
    private static Dictionary<MasterFileKind, string> masterPaths;
    private static Dictionary<TemplateKind, string> templatePaths;
    private static Dictionary<UserFileKind, string> userPaths;
    /// <summary>
    /// 本体があるフォルダのパス
    /// </summary>
    public static readonly string StartupDirectory;

    static AppPaths() {
      masterFolderName = "master";
      templateFolderName = "template";
      userFolderName = "user";
      imageCacheFolderName = "imagecache";
      textCacheFolderName = "textcache";

      StartupDirectory = System.Windows.Forms.Application.StartupPath;
      // The working directory, assigned last, is the base that every default folder is combined
      // with.
      StartupDirectory = System.IO.Directory.GetCurrentDirectory();

      AppPaths.masterPaths = new Dictionary<MasterFileKind, string>();
      AppPaths.templatePaths = new Dictionary<TemplateKind, string>();
      AppPaths.userPaths = new Dictionary<UserFileKind, string>();
      AppPaths.MasterDirectory = System.IO.Path.Combine(StartupDirectory, masterFolderName);
      AppPaths.TemplateDirectory = System.IO.Path.Combine(StartupDirectory, templateFolderName);
      AppPaths.UserDirectory = System.IO.Path.Combine(StartupDirectory, userFolderName);
      AppPaths.ImageCacheDirectory = System.IO.Path.Combine(StartupDirectory, imageCacheFolderName);
      AppPaths.TextCacheDirectory = System.IO.Path.Combine(StartupDirectory, textCacheFolderName);
      // Each GetOption call below is given an option name (master, template, user, image,
      // textcache) and the default path built above, and its result becomes that folder.
      CommandLineParsing.CommandLineOptions options = new CommandLineParsing.CommandLineOptions("/", "=", true);

      AppPaths.MasterDirectory = options.GetOption("master", AppPaths.MasterDirectory);
      AppPaths.TemplateDirectory = options.GetOption("template", AppPaths.TemplateDirectory);
      AppPaths.UserDirectory = options.GetOption("user", AppPaths.UserDirectory);
      AppPaths.ImageCacheDirectory = options.GetOption("image", AppPaths.ImageCacheDirectory);
      AppPaths.TextCacheDirectory = options.GetOption("textcache", AppPaths.TextCacheDirectory);
      // Runs once here, before any path is handed out.
      AppPaths.EnsureDirectories();
    }
    /// <summary>
    /// ファイルの移動そしてフォルダの作成
    /// </summary>
    public static bool EnsureDirectories() {
      // Existence is recorded before CreateDirectory runs; checked afterwards, both flags would
      // always be false and no files would move.
      bool userFolderIsNew = !Directory.Exists(AppPaths.UserDirectory);
      bool templateFolderIsNew = !Directory.Exists(AppPaths.TemplateDirectory);
      try {
        // Only the master, template and user folders are created here; if any creation throws, the
        // method returns false and moves nothing.
        Directory.CreateDirectory(AppPaths.MasterDirectory);
        Directory.CreateDirectory(AppPaths.TemplateDirectory);
        Directory.CreateDirectory(AppPaths.UserDirectory);
      }
      catch {
        return false;
      }
      // A new template folder receives the file for every TemplateKind from the master folder.
      if (templateFolderIsNew) {
        AppPaths.MoveFiles<TemplateKind>(AppPaths.TemplateDirectory, (TemplateKind kind) => AppPaths.GetTemplateFileName(kind), AppPaths.AllTemplateKinds());
      }
      if (userFolderIsNew) {
        // The user files for Off and On, reserve.txt and favorites.txt, are moved only when the
        // user folder was just created.
        AppPaths.MoveFiles<UserFileKind>(AppPaths.UserDirectory, (UserFileKind kind) => AppPaths.GetUserFileName(kind), UserFileKind.Off, UserFileKind.On);
      }
      return true;
    }
    
    /// <summary>
    /// Moves each kind's file, named by converter, from MasterDirectory into folder. A file moves
    /// only if it exists in the master folder and no file of that name is already in the target, so
    /// existing target files are never overwritten.
    /// </summary>
    private static void MoveFiles<T>(string folder, Converter<T, string> converter, params T[] kinds) {
      foreach (T kind in kinds) {
        string source = Path.Combine(AppPaths.MasterDirectory, converter(kind));
        string destination = Path.Combine(folder, converter(kind));
        if (File.Exists(source) && !File.Exists(destination)) {
          File.Move(source, destination);
        }
      }
    }
    /// <summary>
    /// 取得するファイルごとのパス
    /// </summary>
    public static string GetMasterFilePath(MasterFileKind kind) {
      string path;
      // The first call for a kind builds and stores the path, and later calls return the stored
      // string. Example: Variant1 gives MasterDirectory combined with kouka.txt.
      if (!AppPaths.masterPaths.TryGetValue(kind, out path)) {
        path = Path.Combine(AppPaths.MasterDirectory, AppPaths.GetMasterFileName(kind));
        AppPaths.masterPaths[kind] = path;
      }
      return path;
    }
    /// <summary>
    /// ファイルごとのパス
    /// </summary>
    public static string GetTemplateFilePath(TemplateKind kind) {
      string path;
      if (!AppPaths.templatePaths.TryGetValue(kind, out path)) {
        path = Path.Combine(AppPaths.TemplateDirectory, AppPaths.GetTemplateFileName(kind));
        AppPaths.templatePaths[kind] = path;
      }
      return path;
    }
    /// <summary>
    /// ファイルごとのパス
    /// </summary>
    public static string GetUserFilePath(UserFileKind kind) {
      string path;
      if (!AppPaths.userPaths.TryGetValue(kind, out path)) {
        path = Path.Combine(AppPaths.UserDirectory, AppPaths.GetUserFileName(kind));
        AppPaths.userPaths[kind] = path;
      }
      return path;
    }
    /// <summary>
    /// 全ファイルタイプ
    /// </summary>
    public static MasterFileKind[] AllMasterFileKinds() {
      // Enum.GetValues returns an array typed as the enum, so the cast succeeds; its order follows
      // the enum's underlying values.
      Array values = Enum.GetValues(typeof(MasterFileKind));
      return (MasterFileKind[])values;
    }
    /// <summary>
    /// 全ファイルタイプ
    /// </summary>
    public static TemplateKind[] AllTemplateKinds() {
      Array values = Enum.GetValues(typeof(TemplateKind));
      return (TemplateKind[])values;
    }
    /// <summary>
    /// 取得するファイルごとのファイル名
    /// </summary>
    public static string GetMasterFileName(MasterFileKind kind) {
      // Each listed kind maps to one fixed file name, and any value without a case throws
      // ArgumentOutOfRangeException.
      switch (kind) {
        case MasterFileKind.Variant0:
          return "cardlist.txt";
        case MasterFileKind.Variant1:
          return "kouka.txt";
        case MasterFileKind.Variant2:
          return "keitou.txt";
        case MasterFileKind.Variant3:
          return "cardname.txt";
        case MasterFileKind.Variant4:
          return "koukastep.txt";
        case MasterFileKind.Variant5:
          return "rarity.txt";
        case MasterFileKind.Variant6:
          return "yomi.txt";
        case MasterFileKind.Variant7:
          return "imageurl.txt";
        case MasterFileKind.Variant8:
          return "brave.txt";
        case MasterFileKind.Variant9:
          return "ultimate.txt";
        case MasterFileKind.Variant10:
          return "pack.txt";
        case MasterFileKind.Variant11:
          return "flavor.txt";
        case MasterFileKind.Variant12:
          return "englishname.txt";
        case MasterFileKind.Variant13:
          return "cardyomi.txt";
        case MasterFileKind.Variant14:
          return "limit.txt";
        case MasterFileKind.Variant15:
          return "url.txt";
      }
      throw new ArgumentOutOfRangeException("kind");
    }
    /// <summary>
    /// ファイルごとのファイル名
    /// </summary>
    public static string GetTemplateFileName(TemplateKind kind) {
      // Templates use the same scheme: None, First and Second each name one file, and any other
      // value throws.
      switch (kind) {
        case TemplateKind.None:
          return "decktemplate.txt";
        case TemplateKind.First:
          return "cardtemplate.txt";
        case TemplateKind.Second:
          return "mailtemplate.txt";
      }
      throw new ArgumentOutOfRangeException("kind");
    }
    /// <summary>
    /// ファイルごとのファイル名
    /// </summary>
    private static string GetUserFileName(UserFileKind kind) {
      // Used by the user-file move and by GetUserFilePath; unlisted kinds throw.
      switch (kind) {
        case UserFileKind.Off:
          return "reserve.txt";
        case UserFileKind.On:
          return "favorites.txt";
      }
      throw new ArgumentOutOfRangeException("kind");
    }
  }
}
