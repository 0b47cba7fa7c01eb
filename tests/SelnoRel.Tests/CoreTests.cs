using System.Collections.Generic;
using EvneDor;
using EvneDor.Leaderboards.Standard;
using EvneDor.MiniJSON;
using Xunit;

namespace SelnoRel.Tests
{
	public class CoreTests : HostTest
	{
		[Fact]
		public void ResponseHandlingMatchesByPositionAndFailsWholeBatchesOnBadReplies()
		{
			BasicSelnoRelter selnorelter = new BasicSelnoRelter(new List<string> { DeadEndpoint() });
			SelnoRelRequest[] requests = { new SelnoRelRequest(), new SelnoRelRequest(), new SelnoRelRequest() };
			selnorelter.HandleResponses("""
				{"r":[{"$classname":"EvneDor.NoSuchResponse"},{"$classname":"EvneDor.Leaderboards.Standard.GetLeaderboardResponse","PersonalPositionEstimate":3}]}
				""", requests, selnorelter.defaultOptions);
			Assert.Null(requests[0].selnorelResponse);
			Assert.Null(requests[0].selnorelError);
			Assert.Equal(3, Assert.IsType<GetLeaderboardResponse>(requests[1].selnorelResponse).PersonalPositionEstimate);
			Assert.Null(requests[2].selnorelResponse);

			selnorelter.HandleResponses("<html>", requests, selnorelter.defaultOptions);
			Assert.All(requests, request => Assert.Equal("Fatal Error: Returned data is not JSON parsable.", request.selnorelError.message));
			selnorelter.HandleResponses("{\"x\":[]}", requests, selnorelter.defaultOptions);
			Assert.All(requests, request => Assert.Equal("Fatal Error: Returned JSON is not in correct format.", request.selnorelError.message));
		}

		[Fact]
		public void SafeDeserialisationDefaultsWhatItCannotConvert()
		{
			Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize("""
				{"count":7,"ratio":0.5,"big":10000000000,"name":"x","none":null,"list":[1]}
				""");
			Assert.Equal(7, json.GetValueOrDefault<int>("count"));
			Assert.Equal(0.5f, json.GetValueOrDefault<float>("ratio"));
			Assert.Equal(7f, json.GetValueOrDefault<float>("count"));
			Assert.Equal(0, json.GetValueOrDefault<int>("big"));
			Assert.Equal(0, json.GetValueOrDefault<int>("name"));
			Assert.Null(json.GetValueOrDefault<string>("count"));
			Assert.Null(json.GetValueOrDefault<string>("none"));
			Assert.Null(json.GetValueOrDefault<string>("missing"));
			Assert.Null(json.GetValueOrDefault<Dictionary<string, object>>("list"));
			Assert.Equal(0L, SafeDeserialisation.GetValueOrDefault<long>(null, "count"));
			Assert.Empty(SafeDeserialisation.SafelyToArray<object>(null));
			Assert.Null(EvneDorTools.ConvertObject(null));
			Assert.Null(EvneDorTools.ConvertDictionary<string, object>(null));
			Assert.Equal(new[] { 0, 2 }, new object[] { "two", 2.0 }.ConvertArray<int>());
		}

		[Fact]
		public void JsonKeepsTheShapesOfItsValuesAndRejectsOtherText()
		{
			string text = Json.Serialize(new Dictionary<string, object> { ["a"] = new object[] { 1, 2.5, "s", true, null }, ["b"] = new List<int> { 3 }, ["c"] = new SubmitScore { Score = 4 } });
			Assert.Equal("""{"a":[1,2.5,"s",true,null],"b":[3],"c":{"$classname":"EvneDor.Leaderboards.Standard.SubmitScore","Score":4,"LeaderboardKey":null,"Ascending":false}}""", text);
			Dictionary<string, object> parsed = (Dictionary<string, object>)Json.Deserialize(text);
			Assert.Equal(new List<object> { 1L, 2.5, "s", true, null }, parsed["a"]);
			Assert.IsType<Dictionary<string, object>>(parsed["c"]);
			Assert.Null(Json.Deserialize("{\"a\":"));
			Assert.Null(Json.Deserialize(""));
		}
	}
}
