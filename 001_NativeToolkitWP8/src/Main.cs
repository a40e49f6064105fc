/*
 * Device-feature entry points that do no work and return fixed values: a constant device name,
 * false for saving, zero coordinates and an empty locale. Callbacks passed in are never invoked.
 */
using System;

namespace NativeToolkitWP8
{
    public class Main {

        public static string GetDeviceName {
            get {
                return "Not Windows Phone";
            }
        }
        /// <summary>
        /// Returns false whatever is passed, so callers always see the save as failed.
        /// </summary>
        public static bool SaveImage(object img, string filename) {
            return false;
        }
        public static void PickImage(Action<string> callback) {
            
        }

        public static void OpenCamera(Action<string> callback) {

        }


        public static void ComposeEmail(string subject, string body, string to, string cc, string bcc) {

       }

        public static void ShowConfirm(string title, string message, Action<string>  callback) {

        }

        public static void ShowAlert(string title, string message, Action<string>  callback) {

        }

        public static void ShareStatus(string status) {

        }

        public static void ShareMedia(Object img) {

        }
        public static void RateThisApp() {

        }

        public static void StartLocation() {}
        /// <summary>
        /// Returns 0 whether or not StartLocation was called, the same value as a real zero
        /// coordinate.
        /// </summary>
        public static float GetLongitude() {
            return 0f;
        }
        public static float GetLatitude() {
            return 0f;
        }
        /// <summary>
        /// Returns an empty string, not null.
        /// </summary>
        public static String GetLocale() {
            return "";
        }
        public static void SetReminder(string title, string message, int delayInMinutes) {}
        public static void ClearReminders() {}
   }
}
