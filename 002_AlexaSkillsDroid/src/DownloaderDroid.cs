using Android.Graphics;
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(AlexaSkills.Droid.DownloaderDroid))]

namespace AlexaSkills.Droid
{
    public class DownloaderDroid : IDownloader
    {
        /// <summary>
        /// White with zero alpha. Fully transparent whatever its colour channels hold.
        /// </summary>
        private static readonly uint traspCol = (uint)0x00FFFFFF;
        /// <summary>
        /// Opaque light grey written as ARGB. It fills fully zero pixels that lie between the edges
        /// of the visible content.
        /// </summary>
        private static readonly uint backCol = (uint)0xFFEBF0F0;
        /// <summary>
        /// A pixel counts as background only if its red, green and blue are all at least this
        /// value, or if it is fully transparent.
        /// </summary>
        private static readonly byte minThreashold = 236;

        private DownloadCompleted CallBack;

        public DownloaderDroid()
        {
        }

        public void DownloadTextFile(string url, DownloadCompleted callback)
        {
            CallBack = callback;
            WebClient client = new WebClient();

            if (client.IsBusy)
            {
                return;
            }

            client.DownloadStringCompleted += WebClient_DownloadStringCompleted;
            try
            {
                Uri uri = new System.Uri(url);
                client.Encoding = System.Text.Encoding.UTF8;
                // Each download carries its own callback, so one started before another finishes
                // still reaches its own caller.
                client.DownloadStringAsync(uri, callback);
            }
            catch (System.Exception e)
            {
                //Either the url is invalid or there's no internet connection

                //If we're allowing for fail then check for a callback
                if (CallBack != null)
                {
                    // An empty string is the failure signal. Callers cannot tell a failure apart
                    // from an empty file.
                    CallBack("");
                }
            }
        }

        private void WebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            var completed = (DownloadCompleted)e.UserState;
            try
            {
                // Reading Result throws if the download failed or was cancelled, which sends
                // control to the empty-string callback.
                var text = e.Result;

                //If one's specified, it's how we know the file's been downloaded and it can then read the text
                if (completed != null)
                {
                    completed(text);
                }
            }
            catch (System.Exception exc)
            {
                //Either the url is invalid or there's no internet connection

                //If we're allowing for fail then check for a callback
                if (completed != null)
                {
                    completed("");
                }
            }
        }

        //Processes image to make a transparent version
        public async Task<ImageSource> GetAlexaSkillIconTransparent(string imageUrl)
        {
            // Downloads and processes the image off the calling thread. Empty data or undecodable
            // bytes give no bitmap, and so no icon.
            var imgBitmap = await Task.Run(() => GetImageBitmapFromUrl(imageUrl)).ConfigureAwait(false);
            if (imgBitmap == null)
            {
                return null;
            }

            int[] pixels = new int[imgBitmap.Width * imgBitmap.Height];
            imgBitmap.GetPixels(pixels, 0, imgBitmap.Width, 0, 0, imgBitmap.Width, imgBitmap.Height);

            // Works row by row. Near-white or transparent pixels are cleared in from each edge
            // until the first coloured pixel, so white inside the icon is kept.
            for (int yCoord = 0; yCoord < imgBitmap.Height; yCoord++)
            {
                int startPosX = 0;
                int endPosX = imgBitmap.Width;

                //get index from left
                for (int xCoord = 0; xCoord < imgBitmap.Width; xCoord++)
                {
                    var index = yCoord * imgBitmap.Width + xCoord;
                    var pixelColor = pixels[index];
                    startPosX = xCoord;

                    // Android pixels are packed ARGB. For example 0xFFEBF0F0 gives a=255, r=0xEB,
                    // g=0xF0 and b=0xF0.
                    var b = (byte)pixelColor;
                    var g = (byte)((pixelColor & 65280) >> 8);
                    var r = (byte)((pixelColor & 16711680) >> 16);
                    var a = (byte)((pixelColor & 4278190080) >> 24);

                    //we take into consideration pixel is completely transparent or has white shade

                    if ((b < minThreashold || g < minThreashold || r < minThreashold) && a != 0)
                        break;

                    //this is to make the point traspaarent
                    pixels[index] = (int)traspCol;
                }
                
                //get index from right
                for (int xCoord = imgBitmap.Width - 1; xCoord > 0; xCoord--)
                {
                    var index = yCoord * imgBitmap.Width + xCoord;
                    var pixelColor = pixels[index];
                    endPosX = xCoord;

                    var b = (byte)pixelColor;
                    var g = (byte)((pixelColor & 65280) >> 8);
                    var r = (byte)((pixelColor & 16711680) >> 16);
                    var a = (byte)((pixelColor & 4278190080) >> 24);

                    //we take into consideration pixel is completely transparent or has white shade
                    if ((b < minThreashold || g < minThreashold || r < minThreashold) && a != 0)
                        break;

                    //this is to make the point traspaarent
                    pixels[index] = (int)traspCol;
                }


                //finally in the middle we will make colored
                for (int xCoord = startPosX; xCoord < endPosX; xCoord++)
                {
                    var index = yCoord * imgBitmap.Width + xCoord;
                    var pixelColor = pixels[index];

                    //this is to make the point colored
                    if (pixelColor == 0)
                    {
                        pixels[index] = (int)backCol;
                    }
                }
            }
            
            // A new ARGB bitmap is made because a decoded bitmap may be immutable or in a format
            // without alpha.
            var retBmp = Android.Graphics.Bitmap.CreateBitmap(imgBitmap.Width, imgBitmap.Height, Android.Graphics.Bitmap.Config.Argb8888);
            retBmp.SetPixels(pixels, 0, imgBitmap.Width, 0, 0, imgBitmap.Width, imgBitmap.Height);

            ImageSource retImgSource = ImageSource.FromStream(
                () =>
                {
                    // Each call of this factory encodes a fresh PNG stream, so Forms can reopen
                    // the image, and the stream is rewound so reading starts at its first byte.
                    MemoryStream ms = new MemoryStream();
                    retBmp.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ms);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    return ms;
                }
            );

            return retImgSource;
        }

        public async Task<ImageSource> LoadImage(string imageUrl)
        {;
            // No download happens here. Forms fetches the image itself when it renders the source.
            ImageSource retImgSource = new UriImageSource()
            {
                Uri = new Uri(imageUrl)
            };

            return retImgSource;
        }

        private Android.Graphics.Bitmap GetImageBitmapFromUrl(string url)
        {
            Android.Graphics.Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;


        }


        /// <summary>
        /// The pixel array is copied into a direct buffer of width*height*4 bytes, one int per
        /// pixel. For example a 2x2 image uses 16 bytes.
        /// </summary>
        public Android.Graphics.Bitmap ToImage(Android.Graphics.Bitmap bitmap, int[] pixels, int width, int height)
        {
            var buffer = Java.Nio.ByteBuffer.AllocateDirect(width * height * 4);
            Marshal.Copy(pixels, 0, buffer.GetDirectBufferAddress(), width * height);

            bitmap.CopyPixelsFromBuffer(buffer);
            buffer.Dispose();
            return bitmap;
        }

    }
}
