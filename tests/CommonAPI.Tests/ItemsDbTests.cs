/*
 * ItemsDb: the IDs recorded for one folder of one user pair, each folder counted apart.
 */
using Xunit;

namespace CommonAPI.Tests
{
    public class ItemsDbTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test gets its own
        /// logger.
        /// </summary>
        private readonly LogGenerator log = new LogGenerator("ItemsDbTests", "tests");

        [Fact]
        public void InsertedItemsAreFoundAndCountedOnce()
        {
            var db = new ItemsDb("contoso.com", "u1", "u2", TypeEnum.Email, "Inbox", log);
            db.InsertItems("m1");
            // A repeated ID is expected not to add a second entry.
            db.InsertItems("m1");
            db.InsertItems("m2");
            // A whitespace-only ID is expected to be ignored, which leaves m1 and m2 as the count
            // of 2.
            db.InsertItems(" ");

            Assert.True(db.ItemExists("m1"));
            Assert.False(db.ItemExists("m3"));
            Assert.Equal(2, db.GetItemCount());
        }

        [Fact]
        public void EachFolderKeepsItsOwnCountAndOddFolderIdsWork()
        {
            // The folder ID holds '-' and ']' so that characters a plain name might not allow are
            // covered.
            var odd = new ItemsDb("contoso.com", "u3", "u4", TypeEnum.Email, "AAMk-Inbox]1", log);
            var sent = new ItemsDb("contoso.com", "u3", "u4", TypeEnum.Email, "Sent", log);
            odd.InsertItems("m1");
            odd.InsertItems("m2");
            sent.InsertItems("s1");

            Assert.True(odd.ItemExists("m1"));
            Assert.Equal(2, odd.GetItemCount());
            // sent shares domain, users and type with odd and differs only in folder, yet it
            // counts just its one item.
            Assert.Equal(1, sent.GetItemCount());
        }
    }
}
