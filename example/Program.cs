/*
 * Generates a captcha code and draws it on a 120x40 white image using two fonts and four colours,
 * with grey circles drawn over it. It then encodes the image as PNG, writes the bytes to
 * captcha.png and prints the code with the length of its Base64 form.
 */
using Engine;
using System;
using System.IO;
using SixLabors.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

string code = Captcha.GenerateCaptchaCode();
Font[] fonts = [SystemFonts.CreateFont("DejaVu Sans", 20), SystemFonts.CreateFont("DejaVu Serif", 20)];
string[] colors = ["#1f4e79", "#8b1a1a", "#2e7d32", "#6a1b9a"];

using Image<Rgba32> image = new(120, 40, Color.White);
image.Mutate(ctx => ctx
    .DrawingEnText(120, 40, code, colors, fonts)
    .DrawingCircles(120, 40, 6, 5, 15, Color.Gray));

CaptchaResult captcha = new() { CaptchaCode = code, CaptchaByteData = image.ToPngArray(), Timestamp = DateTime.UtcNow };
File.WriteAllBytes("captcha.png", captcha.CaptchaByteData);
Console.WriteLine($"{captcha.CaptchaCode}: {captcha.CaptchBase64Data.Length} Base64 characters in captcha.png");
