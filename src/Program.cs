/*
 * Runs a Telegram bot that answers each text message by downloading an image, sending it as a
 * photo, logging the text and sender, then sending a fixed text reply.
 */
using System;

using System.IO;
using System.Net;

using System.Threading;
using System.Threading.Tasks;

using Telegram.Bot;
using Telegram.Bot.Polling;
using Telegram.Bot.Types;

using Telegram.Bot.Types.Enums;
using Telegram.Bot.Types.ReplyMarkups;

namespace MemeBotReborn
{
    class Program
    {
        static void Main(string[] args)
        {
            TelegramBotClient client = new TelegramBotClient(new TelegramBotClientOptions(Environment.GetEnvironmentVariable("BOT_TOKEN"), Environment.GetEnvironmentVariable("BOT_API_URL")));

            // Polling runs in the background, so the ReadLine below is what keeps the process
            // alive.
            client.StartReceiving(Update, Error);

            Console.WriteLine("Hello World!");
            Console.ReadLine();
        }

        static Task Error(ITelegramBotClient arg1, Exception arg2, CancellationToken arg3)
        {
            // Polling errors are ignored and receiving continues.
            return Task.CompletedTask;
        }

        static async Task Update(ITelegramBotClient arg1, Update arg2, CancellationToken arg3)
        {
            var message = arg2.Message;
            if (message != null && message.Text != null)
            {
                WebClient wc = new WebClient();
                // The image lands in 0.jpg in the working directory, the same path the next step
                // opens.
                using (wc) wc.DownloadFile(Environment.GetEnvironmentVariable("MEME_URL") ?? "https://files.example/memes/0.jpg", "0.jpg");
                using (FileStream fstream = File.OpenRead(Path.Combine(Directory.GetCurrentDirectory(), "0.jpg")))
                {
                    await arg1.SendPhoto(message.Chat.Id, fstream);
                }
                // Username can be null for chats without one, leaving just the text.
                Console.WriteLine($"{message.Text} {message.Chat.Username}");
                await arg1.SendMessage(message.Chat.Id, "Пошел ты нахер, козел");
            }
        }
    }
}
