// Stand-in for Google Play Games' BasicApi enums: where data is read from and how a request went.
namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }

	public enum ResponseStatus { Success, NotAuthorized }
}
