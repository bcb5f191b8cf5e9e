/*
 * Audio attribute whose result is an audio file name. Completion needs a non-empty name, and the
 * full path joins that name to the save location, which starts empty.
 */
using System.IO;

namespace AlvaTix.DomainObjects.Attributes
{
public class AudioAttribute : LiteralUpdatableAttribute<string>
{
public AudioAttribute() : base("Audio")
{
  Icon = Properties.Resources.audioIcon;
  SaveLocation = string.Empty;
}

public string SaveLocation { get; set; }

public string ResultFilePath
{
  // Null when no file name is set.
  get { return Result != null ? Path.Combine(SaveLocation, Result) : null; }
}

protected override string GetResultFrom(string result)
{
  return result;
}

protected override bool IsCompletingResult(string result)
{
  return !string.IsNullOrEmpty(result);
}

public override void DeleteAncilliaryFiles(string savePath)
{
  // With no save location, the file is expected under the "Audio" folder inside the given path.
  if (string.IsNullOrEmpty(Result)) return;
  string filePath = string.IsNullOrEmpty(SaveLocation)
                      ? Path.Combine(savePath, Path.Combine("Audio", Result))
                      : ResultFilePath;
  File.Delete(filePath);
}
}
}
