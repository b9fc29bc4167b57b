// Stand-in for the XLabs.Platform services that MainActivity registers in its container (text to
// speech, e-mail, media picker, secure storage) and for XLabs.Serialization with its ServiceStack
// serializer. The app only registers them and calls none of their members, so they hold none.
namespace XLabs.Platform.Services
{
	public interface ITextToSpeechService
	{
	}

	public class TextToSpeechService : ITextToSpeechService
	{
	}

	public interface ISecureStorage
	{
	}

	public class KeyVaultStorage : ISecureStorage
	{
		private readonly char[] _Password;

		public KeyVaultStorage(char[] password)
		{
			_Password = password;
		}
	}
}

namespace XLabs.Platform.Services.Email
{
	public interface IEmailService
	{
	}

	public class EmailService : IEmailService
	{
	}
}

namespace XLabs.Platform.Services.Media
{
	public interface IMediaPicker
	{
	}

	public class MediaPicker : IMediaPicker
	{
	}
}

namespace XLabs.Serialization
{
	public interface IJsonSerializer
	{
	}
}

namespace XLabs.Serialization.ServiceStack
{
	public class JsonSerializer : XLabs.Serialization.IJsonSerializer
	{
	}
}
