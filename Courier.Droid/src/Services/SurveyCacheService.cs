/*
 * Saves survey answers into an Android instance-state Bundle and later restores them into the same
 * component view models. Each answer is keyed by its component Id. Simple values go straight into
 * the Bundle. Drawings, files and photos are written to files in a survey_cache folder under the
 * current activity's files directory, and only their names go in the Bundle. Save and restore use
 * matching type switches and recurse into list components. The restore path calls a callback for
 * each component it visits, and ClearCache empties the folder.
 */
using Android.OS;
using Courier.Droid.Services.Interfaces;
using Courier.ViewModels.Survey.Advanced.Question;
using Courier.ViewModels.Survey.Basic;
using Courier.ViewModels.Survey.Basic.Question;
using Java.IO;
using File = Java.IO.File;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Survey.Models.Advanced.Question.MultipleBarcode;
using Survey.Models.Basic.Question;
using Survey.Presentation.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace Courier.Droid.Services {
    public class SurveyCacheService : ISurveyCacheService {
        /// <summary>
        /// Both counters are instance fields and count nesting depth across recursive calls. The
        /// top-level call sets them to 1, and the call that would reach 100 returns at once. So
        /// lists nested more than 99 levels deep are neither saved nor restored.
        /// </summary>
        private const byte MaxRecursion = 100;
        private const string SurveyCacheFolder = "survey_cache";
        /// <summary>
        /// Added to every cache file name. For example, a drawing with Id "q1" is stored as
        /// survey_cache/q1.evrinor, while the Bundle holds just "q1".
        /// </summary>
        private const string DefaultFileExtension = ".evrinor";
        private static readonly Encoding DefaultEncoding = Encoding.UTF8;
        private byte _savingRecursionCounter;
        private byte _restoringRecursionCounter;

        public void SaveComponentsState(
            Bundle outState,
            IReadOnlyCollection<IComponentPresentation> componentPresentations
        ) {
            // The counter goes up before the checks, so the early return below must take it down
            // again to keep the count balanced.
            _savingRecursionCounter++;
            // A null or empty collection saves nothing, and so does exceeding the depth limit.
            if (componentPresentations == null
                || !componentPresentations.Any()
                || _savingRecursionCounter >= MaxRecursion
            ) {
                _savingRecursionCounter--;
                return;
            }

            foreach (IComponentPresentation componentPresentation in componentPresentations) {
                switch (componentPresentation) {
                    case MultipleChoiceViewModel multipleChoiceViewModel:
                        // Only the Ids of the chosen options are stored. On restore they are
                        // looked up again in Options.
                        outState.PutStringArrayList(
                            multipleChoiceViewModel.Id,
                            multipleChoiceViewModel.Input
                                .Select(option => option.Id)
                                .ToList()
                        );
                        break;
                    case TextViewModel textViewModel:
                        outState.PutString(textViewModel.Id, textViewModel.Input);
                        break;
                    case DrawingViewModel drawingViewModel:
                        // Strokes are written as UTF-8 JSON to a file named after the component
                        // Id. Any failure is swallowed. The Bundle key is then never set, so
                        // restore skips this drawing and other components still save.
                        try {
                            var cacheFileName = drawingViewModel.Id;
                            File cacheFile = CreateCacheFile(cacheFileName);
                            FileOutputStream fileOutputStream = new FileOutputStream(cacheFile);
                            fileOutputStream.Write(
                                DefaultEncoding.GetBytes(JsonConvert.SerializeObject(drawingViewModel.Strokes))
                            );
                            fileOutputStream.Close();
                            outState.PutString(drawingViewModel.Id, cacheFileName);
                        } catch (Exception) { }
                        break;
                    case FileViewModel fileViewModel:
                        // Only the names of files that were written successfully are listed, so a
                        // partly failed save restores fewer files.
                        outState.PutStringArrayList(
                            fileViewModel.Id,
                            StoreFiles(fileViewModel.Input)
                        );
                        break;
                    case ListViewModel listViewModel:
                        // Nested components write into the same outState, so every Id across all
                        // list levels shares one key space. A duplicate Id overwrites the earlier
                        // value.
                        SaveComponentsState(outState, listViewModel.Components);
                        break;
                    case BooleanViewModel booleanViewModel:
                        outState.PutBoolean(booleanViewModel.Id, booleanViewModel.Input);
                        break;
                    case DateTimeViewModel dateTimeViewModel:
                        // Dates and durations are stored as JSON strings. Restore reads them back
                        // as DateTimeOffset and TimeSpan.
                        outState.PutString(dateTimeViewModel.Id, JsonConvert.SerializeObject(dateTimeViewModel.Input));
                        break;
                    case DurationViewModel durationViewModel:
                        outState.PutString(durationViewModel.Id, JsonConvert.SerializeObject(durationViewModel.Input));
                        break;
                    case NumberViewModel numberViewModel:
                        // A null number stores no key. Restore then finds ContainsKey false and
                        // leaves the binding as it is.
                        if (numberViewModel.InputBinding != null) {
                            var inputValue = (double)numberViewModel.InputBinding;
                            outState.PutDouble(numberViewModel.Id, inputValue);
                        }

                        break;
                    case BarcodeViewModel barcodeViewModel:
                        outState.PutString(barcodeViewModel.Id, barcodeViewModel.Input);
                        break;
                    case MultipleBarcodeViewModel multipleBarcodeViewModel:
                        // Options go into a nested Bundle that maps each option Id to its type as
                        // an int. Two options with the same Id become one entry.
                        Bundle arrayBundle = new Bundle();
                        foreach (MultipleBarcodeOption multipleBarcodeOption in multipleBarcodeViewModel.Input) {
                            arrayBundle.PutInt(multipleBarcodeOption.Id, (int)multipleBarcodeOption.Type);
                        }

                        outState.PutBundle(multipleBarcodeViewModel.Id, arrayBundle);
                        break;
                    case StepperViewModel stepperViewModel:
                        outState.PutDouble(stepperViewModel.Id, stepperViewModel.Input);
                        break;
                    case PhotoViewModel photoViewModel:
                        outState.PutStringArrayList(photoViewModel.Id, StoreFiles(photoViewModel.Input));
                        break;
                }
            }

            _savingRecursionCounter--;
        }

        public void RestoreComponentsState(
            Bundle savedInstanceState,
            IReadOnlyCollection<IComponentPresentation> componentPresentations,
            Action<IComponentPresentation> onRestoration
        ) {
            // Same depth bookkeeping as saving. An empty collection or too deep a nesting restores
            // nothing and calls no callback.
            _restoringRecursionCounter++;
            if (!componentPresentations.Any() || _restoringRecursionCounter >= MaxRecursion) {
                _restoringRecursionCounter--;
                return;
            }

            foreach (IComponentPresentation componentPresentation in componentPresentations) {
                switch (componentPresentation) {
                    case MultipleChoiceViewModel multipleChoiceViewModel:
                        IList<string> inputOptionsIds = savedInstanceState.GetStringArrayList(multipleChoiceViewModel.Id);
                        if (inputOptionsIds != null) {
                            // First throws if a stored Id is not among the current Options. That
                            // exception is not caught here.
                            multipleChoiceViewModel.Input = inputOptionsIds
                                .Select(
                                    optionId => multipleChoiceViewModel.Options.First(x => x.Id == optionId)
                                )
                                .ToList();
                        }
                        break;
                    case TextViewModel textViewModel:
                        // The current input is passed as the default, so a missing key leaves the
                        // text unchanged. Barcode and Boolean below use the same pattern.
                        textViewModel.Input = savedInstanceState.GetString(textViewModel.Id, textViewModel.Input);
                        break;
                    case DrawingViewModel drawingViewModel:
                        var cacheFileName = savedInstanceState.GetString(drawingViewModel.Id);
                        if (cacheFileName == null) break;

                        try {
                            // The stored name is turned back into the same path that saving used.
                            // A missing file leaves Strokes unchanged, and read or parse errors
                            // are swallowed.
                            File cacheFile = CreateCacheFile(cacheFileName);
                            if (cacheFile.Exists()) {
                                FileInputStream fileInputStream = new FileInputStream(cacheFile);
                                byte[] bytes = new byte[cacheFile.Length()];
                                fileInputStream.Read(bytes);
                                fileInputStream.Close();
                                drawingViewModel.Strokes = JsonConvert.DeserializeObject<PointF[][]>(
                                    DefaultEncoding.GetString(bytes)
                                );
                            }
                        } catch (Exception) { }

                        break;
                    case FileViewModel fileViewModel:
                        IList<string> fileNames = savedInstanceState.GetStringArrayList(fileViewModel.Id);
                        // A missing or empty list leaves the current file input in place rather
                        // than clearing it.
                        if (fileNames == null || !fileNames.Any()) break;
                        fileViewModel.Input = RestoreFiles(fileNames);
                        break;
                    case ListViewModel listViewModel:
                        RestoreComponentsState(savedInstanceState, listViewModel.Components, onRestoration);
                        break;
                    case BooleanViewModel booleanViewModel:
                        booleanViewModel.Input = savedInstanceState.GetBoolean(
                            booleanViewModel.Id,
                            booleanViewModel.Input
                        );
                        break;
                    case DateTimeViewModel dateTimeViewModel:
                        string dateTimeInputJson = savedInstanceState.GetString(dateTimeViewModel.Id);
                        if (dateTimeInputJson == null) break;
                        dateTimeViewModel.Input = JsonConvert.DeserializeObject<DateTimeOffset>(dateTimeInputJson);
                        break;
                    case DurationViewModel durationViewModel:
                        string durationInputJson = savedInstanceState.GetString(durationViewModel.Id);
                        if (durationInputJson == null) break;
                        durationViewModel.Input = JsonConvert.DeserializeObject<TimeSpan>(durationInputJson);
                        break;
                    case NumberViewModel numberViewModel:
                        // ContainsKey is needed because GetDouble returns 0 for a missing key,
                        // which would overwrite the input with zero.
                        if (!savedInstanceState.ContainsKey(numberViewModel.Id)) break;
                        numberViewModel.InputBinding = savedInstanceState.GetDouble(numberViewModel.Id);
                        break;
                    case BarcodeViewModel barcodeViewModel:
                        barcodeViewModel.Input = savedInstanceState.GetString(barcodeViewModel.Id, barcodeViewModel.Input);
                        break;
                    case MultipleBarcodeViewModel multipleBarcodeViewModel:
                        Bundle arrayBundle = savedInstanceState.GetBundle(multipleBarcodeViewModel.Id);
                        if (arrayBundle == null) break;
                        var input = arrayBundle
                            .KeySet()
                            ?.Select(
                                key => new MultipleBarcodeOption(key, (MultipleBarcodeOptionType)arrayBundle.GetInt(key))
                            );
                        multipleBarcodeViewModel.SetInput(input ?? new List<MultipleBarcodeOption>());
                        break;
                    case StepperViewModel stepperViewModel:
                        if (!savedInstanceState.ContainsKey(stepperViewModel.Id)) break;
                        stepperViewModel.Input = savedInstanceState.GetDouble(stepperViewModel.Id);
                        break;
                    case PhotoViewModel photoViewModel:
                        IList<string> fileNamesKey = savedInstanceState.GetStringArrayList(photoViewModel.Id);
                        if (fileNamesKey != null && fileNamesKey.Any()) {
                            photoViewModel.Input = RestoreFiles(fileNamesKey);
                        }
                        break;
                }

                // Runs for every component at this level, even for types not handled above or when
                // no saved value was found.
                onRestoration(componentPresentation);
            }

            _restoringRecursionCounter--;
        }

        /// <summary>
        /// Deletes only the direct entries of survey_cache. A null listing or any error, including
        /// having no current activity, ends the call quietly.
        /// </summary>
        public void ClearCache() {
            try {
                File surveyCacheDirectory = GetSurveyCacheDir();
                File[] files = surveyCacheDirectory.ListFiles();
                if (files == null) return;
                foreach (File file in files) {
                    file.Delete();
                }
            } catch (Exception) { }
        }

        /// <summary>
        /// Only builds the path, under a folder that GetSurveyCacheDir makes sure exists. The file
        /// itself appears when a FileOutputStream writes to it.
        /// </summary>
        private static File CreateCacheFile(string fileName) => new File(GetSurveyCacheDir(), fileName + DefaultFileExtension);

        private static File GetSurveyCacheDir() {
            Android.App.Activity currentActivity = CrossCurrentActivity.Current.Activity;
            // Throws when no activity is current. Every caller in this class wraps the call in a
            // catch-all, so such saves and restores are skipped.
            if (currentActivity == null) throw new ArgumentException("Could not find activity.");
            File surveyCacheDir = new File(currentActivity.FilesDir, SurveyCacheFolder);
            if (!surveyCacheDir.Exists()) {
                surveyCacheDir.Mkdir();
            }
            return surveyCacheDir;
        }

        /// <summary>
        /// Each file is written under its own FileName plus the extension. Two inputs with the same
        /// FileName overwrite one file, but both names are returned.
        /// </summary>
        private static IList<string> StoreFiles(
            IReadOnlyCollection<FileResult> files
        ) {
            var fileNames = new List<string>();
            foreach (FileResult fileReference in files) {
                try {
                    var fileName = fileReference.FileName;
                    File file = CreateCacheFile(fileName);
                    FileOutputStream fileOutputStream = new FileOutputStream(file);
                    FileResult image = fileReference;
                    fileOutputStream.Write(image.File.ToArray());
                    fileOutputStream.Close();
                    fileNames.Add(fileName);
                }
                catch (Exception) { }
            }

            return fileNames;
        }

        /// <summary>
        /// Names whose files are gone or fail to read are skipped, so the result can be shorter
        /// than fileNames. Each kept file becomes a FileResult with its bytes.
        /// </summary>
        private static List<FileResult> RestoreFiles(IList<string> fileNames) {
            var output = new List<FileResult>();
            foreach (string fileName in fileNames) {
                try {
                    File file = CreateCacheFile(fileName);
                    if (!file.Exists()) {
                        continue;
                    }
                    FileInputStream imageInputStream = new FileInputStream(file);
                    byte[] imageBytes = new byte[file.Length()];
                    imageInputStream.Read(imageBytes);
                    imageInputStream.Close();
                    output.Add(new FileResult(fileName, imageBytes));
                } catch (Exception) { }
            }

            return output;
        }
    }
}
