/*
 * Checks reason codes: saving them through the list, editing, copying and deleting, refusing
 * duplicate or blank codes, building the cached loReasonCode lookup, and denying access to a user
 * without the right. Each test runs against its own TestDatabase, which Dispose releases.
 */
using System;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.Core;
using MELDADEX.AR.DB;
using Xunit;

namespace MELDADEX.RMS.AR.BO.Tests
{
	public class ReasonCodeTests : IDisposable
	{
		private readonly TestDatabase db = new TestDatabase();

		public void Dispose() { this.db.Dispose(); }

		/// <summary>
		/// Creates and saves one reason code whose name is the code plus " name", so the lookup
		/// test can predict each text.
		/// </summary>
		private borReasonCode Add(boReasonCodeList list, string code, ReasonCodeTypeEnum type, bool inactive = false)
		{
			borReasonCode rc = list.Init();
			rc.Code = code;
			rc.Name = code + " name";
			rc.Type = type;
			rc.Inactive = inactive;
			rc.Update();
			return rc;
		}

		[Fact]
		public void ListCreateEditCopyDelete()
		{
			boReasonCodeList list = new boReasonCodeList(this.db.Context);
			borReasonCode rc = list.Init();
			rc.Code = "DMG";
			rc.ExtCode = "X1";
			rc.Name = "Damaged";
			rc.Type = ReasonCodeTypeEnum.Adjustment;
			rc.Update();
			// A positive ID appears only after a successful Update.
			Assert.True(rc.ID > 0);

			borReasonCode edit = list.Edit(rc.ID, borReasonCodeEditMode.Full);
			Assert.Equal(new object[] { "DMG", "X1", "Damaged", false, ReasonCodeTypeEnum.Adjustment },
				new object[] { edit.Code, edit.ExtCode, edit.Name, edit.Inactive, edit.Type });
			edit.Name = "Damaged goods";
			edit.Inactive = true;
			edit.Update();

			borReasonCode copy = list.Copy(rc.ID, borReasonCodeEditMode.Base);
			// The copy has no ID until it is saved, when it gets a new one distinct from the
			// source.
			Assert.Equal(0, copy.ID);
			copy.Code = "DMG2";
			copy.Update();
			Assert.NotEqual(rc.ID, copy.ID);

			list = new boReasonCodeList(this.db.Context);
			list.Load(0);
			Assert.Equal(new[] { "DMG", "DMG2" }, list.Select(r => r.Code));
			// The copy was taken after the edit, so both rows share the new name and the inactive
			// flag.
			Assert.All(list, r => Assert.Equal("Damaged goods", r.Name));
			Assert.All(list, r => Assert.True(r.Inactive));

			list[0].Delete();
			Assert.Equal(1, list.Count);
			// The deleted row leaves the list, and Edit returns null for its ID instead of
			// throwing.
			Assert.Null(list.Edit(rc.ID, borReasonCodeEditMode.Base));
		}

		[Fact]
		public void DuplicateOrBlankCodeIsRefused()
		{
			boReasonCodeList list = new boReasonCodeList(this.db.Context);
			this.Add(list, "HOLD", ReasonCodeTypeEnum.Hold);

			borReasonCode same = list.Init();
			same.Code = "hold";
			Assert.Throws<ValidationException>(() => same.Update());
			// The refused save assigns no ID, and the reload below finds only the first row
			// stored.
			Assert.Equal(0, same.ID);

			borReasonCode blank = list.Init();
			blank.Name = "no code";
			Assert.Throws<ValidationException>(() => blank.Update());

			list.Load(0);
			Assert.Single(list);
		}

		[Fact]
		public void LookupSelectsTypeAndBlankInListOrder()
		{
			boReasonCodeList list = new boReasonCodeList(this.db.Context);
			this.Add(list, "A-ANY", ReasonCodeTypeEnum.Blank);
			this.Add(list, "B-HOLD", ReasonCodeTypeEnum.Hold);
			this.Add(list, "C-UNDO", ReasonCodeTypeEnum.Undo);
			this.Add(list, "D-HOLD", ReasonCodeTypeEnum.Hold, inactive: true);

			loReasonCode lo = this.db.Context.Dictionary.Get<loReasonCode>();
			// Select returns the Blank-type codes together with the requested type, in code order.
			// The inactive D-HOLD and the other types are left out.
			Assert.Equal(new[] { "A-ANY", "B-HOLD" }, lo.Select(ReasonCodeTypeEnum.Hold).Select(r => r.Code));
			Assert.Equal(new[] { "A-ANY", "C-UNDO" }, lo.Select(ReasonCodeTypeEnum.Undo).Select(r => r.Code));

			// a save through the list drops the cached lookup, so the next read sees it
			this.Add(list, "E-UNDO", ReasonCodeTypeEnum.Undo);
			lo = this.db.Context.Dictionary.Get<loReasonCode>();
			Assert.Equal(new[] { "A-ANY", "C-UNDO", "E-UNDO" }, lo.Select(ReasonCodeTypeEnum.Undo).Select(r => r.Code));
			// The indexer accepts a code in any case, and GetText with 1 returns the saved name.
			Assert.Equal("B-HOLD name", lo.GetText(lo["b-hold"].ID, 1));
			// An unknown ID yields an entry with IsValid false rather than null.
			Assert.False(lo[999].IsValid);
		}

		[Fact]
		public void UserWithoutTheRightIsRefused()
		{
			this.Add(new boReasonCodeList(this.db.Context), "OK", ReasonCodeTypeEnum.Blank);
			using (BusinessContext reader = this.db.NewContext("50.00"))
			{
				boReasonCodeList list = new boReasonCodeList(reader);
				// Loading and saving both throw for this context, while Init itself succeeds.
				Assert.Throws<UnauthorizedAccessException>(() => list.Load(0));
				borReasonCode rc = list.Init();
				rc.Code = "NEW";
				Assert.Throws<UnauthorizedAccessException>(() => rc.Update());
			}
		}
	}
}
