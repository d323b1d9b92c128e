/*
 * Saves a product and everything attached to it in one fixed order, then brings the precomputed
 * per-level aggregates in the database in line with the change. SaveAttrs first reads the property
 * usage the database holds for the product, settles the in-store amount when an exchange brings an
 * older value, and saves the base record, the product row and each loaded child collection. When
 * precalculated counts are enabled, it then rewrites the inherited inlevel rows and sends +1/-1
 * deltas for product, manufacturer and property counts to every level and its ancestors. Those
 * deltas read the Prev* values and the changed flags, which are cleared only at the very end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Imaging;

namespace Quaretix.InShop.BusinessLayer {
  public partial class Product : ISObjectBase {
    protected override void SaveAttrs(bool CheckVersion) {
      // Captured once before anything is written and reused for every later decision, including
      // the count updates that run after the child collections are saved.
      EnumSaveState TotalSavetState = GetTotalSaveState();
      bool isDeleted = (TotalSavetState == EnumSaveState.DELETED) || (TotalSavetState == EnumSaveState.FORCEDELETED);
      bool isPropsInLevelsChange = false;
      Dictionary<TwoInt, bool> prevPropertiesListInCategories = null;
      Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories = null;
      // The property snapshots must be read from the database before any collection is saved,
      // because updatePropertiesAndValuesUsedInLevels later diffs them against a fresh read taken
      // after the save.
      if (_BusinessCore.UpdatePrecalculatedProductCounts) {
        isPropsInLevelsChange = (((this._ProductPropertyRefinements != null) && (this._ProductPropertyRefinements.GetTotalSaveState() == EnumSaveState.UPDATED)) ||
             ((this._ProductParameters != null) && (this._ProductParameters.GetTotalSaveState() == EnumSaveState.UPDATED)) ||
             ((this._SelectableProps != null) && (this._SelectableProps.GetTotalSaveState() == EnumSaveState.UPDATED)) ||
             ((this._Inlevels != null) && (this._Inlevels.GetTotalSaveState() == EnumSaveState.UPDATED)) ||
             (this._IsHiddenChanged || this._IsForbiddenChanged || (TotalSavetState == EnumSaveState.INSERTED) || (TotalSavetState == EnumSaveState.DELETED))) || (TotalSavetState == EnumSaveState.FORCEDELETED);
        if (isPropsInLevelsChange) {
          if (TotalSavetState != EnumSaveState.INSERTED) {
            prevPropertiesListInCategories = getUsedPropertiesListInCategories();
            prevPropertyTextValueListInCategories = getUsedPropertyTextValueListInCategories();
          } else {
            // A new product has no rows yet, so empty snapshots make every current property entry
            // come out of the diff as an addition.
            prevPropertiesListInCategories = new Dictionary<TwoInt, bool>();
            prevPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();
          }
        }
      }

      bool CatalogueNumberChanged = ProductBase.CatalogueNumberChanged;
      // Reconciliation runs only when a previous amount was captured and the new amount differs
      // from it.
      if ((this._prevAmountInStore.HasValue) && (this._prevAmountInStore.Value != this._Attributes.AmountInStore)) {
        // _prevAmountInStore is not null, so there was change 
        DateTime minDateForInstoreAmounts = new DateTime(2000, 01, 01);
        // Only exchange in server mode resolves date conflicts here; in every other mode the new
        // amount is written as it is.
        if (this._BusinessCore.ForExchange && this._BusinessCore.ServerMode) {
          // server mode for exchange
          if (this._prevAmountInStoreValidOn.HasValue && this._prevAmountInStoreValidOn.Value > minDateForInstoreAmounts && this.AmountInStoreValidOn > this._prevAmountInStoreValidOn.Value) {
            // prev infostore is valid and new infostore has a newer date(we dont have to check it). no confilct to solve
            if (SaveState != EnumSaveState.INSERTED) {
              // The incoming amount is newer than the stored one, so it is accepted; products
              // being inserted have no reservations to recalculate.
              SetRecalculateReservationsNeeded();
            }
          } else {
            // conflict
            // old method to solve confilts is to to write the last infostore value in the DB but later
            // run atl questions on the informantst. Problem with this is that there can be changes which round those values
            // and we have to run those questions all the time
            // we need to run those questions HERE instead of later . so that we can store non-rounded value in DB
            if (this._prevAmountInStore.HasValue && this._prevAmountInStore.Value != -2147483648
            && this.SaveState != EnumSaveState.INSERTED
            && this._BusinessCore.CheckAmountInStoreValidOnEnabled) {
              // Example: the stored amount is 10, valid at a later time than the incoming amount
              // 7. The incoming value is older, so AmountInStore goes back to 10 and the validity
              // date goes back to the stored one. The int.MinValue checks keep that value from
              // being restored.
              if ((this._prevAmountInStoreValidOn.HasValue 
                && this._prevAmountInStoreValidOn.Value > minDateForInstoreAmounts
                && this._prevAmountInStoreValidOn.Value > this.AmountInStoreValidOn
                && this._prevAmountInStore.HasValue
                && this._prevAmountInStore.Value > -2147483648)) {
                // Logged before the overwrite, so the message records the rejected incoming amount
                // and date.
                this._BusinessCore.WriteMessage("SaveAttrs - returning prevAmountInStore for IDProduct=" + this.IDProduct.ToString() + ", AmountInStoreValidOn IS OLDER then prevAmountInStoreValidOn. AmountInStore=" + this.AmountInStore.ToString() + 
                  ", AmountInStoreValidOn=" + this.AmountInStoreValidOn.ToString() + ", prevAmountInStoreValidOn=" + this._prevAmountInStoreValidOn.Value.ToString(), 0, Misc.Logging.LogRequestType.BusinessLayer);
                // Restored before base.SaveAttrs below, so the product row is written with the
                // previous amount.
                this.AmountInStore = this._prevAmountInStore.Value;
                if (this._prevAmountInStoreValidOn.HasValue) {
                  this.AmountInStoreValidOn = this._prevAmountInStoreValidOn.Value;
                }
              }
            }
          }
        }
      }

      if (_ProductBase != null) {
        // The base record is saved first so that its ID is available to copy into this product's
        // attributes before the product row is written.
        ProductBase.Save(CheckVersion);
        _Attributes.IDProductBase = SetAttrribute(ref _Attributes.IDProductBase, ProductBase.IDProductBase);
      }

      if ((!String.IsNullOrEmpty(PrevPicture)) || (!String.IsNullOrEmpty(PrevThumbnail))
        || (!String.IsNullOrEmpty(PrevIDPicture)) || (!String.IsNullOrEmpty(PrevIDThumbnail))) {
        // Old picture files are removed before the row is saved, while the Prev* names still hold
        // the replaced file names.
        removeUnusedPictures();
      }

      base.SaveAttrs(CheckVersion);

      if (_ActionDiscount != null) {
        // A discount value of 0 or int.MinValue means the action discount is removed rather than
        // saved.
        if ((_ActionDiscount.Value == 0) || (_ActionDiscount.Value == -2147483648)) {
          // A discount already in the database is taken out of the product's discount list and
          // saved as deleted. One that was only inserted in memory is detached and dropped without
          // any database work.
          if (_ActionDiscount.SaveState != EnumSaveState.INSERTED) {
            if (_ProductInDiscounts != null) {
              int discountIndex = _ProductInDiscounts.FindDiscount(_ActionDiscount);
              if (discountIndex > -1) _ProductInDiscounts.Remove(discountIndex);
            }
            _ActionDiscount.SignedAsDeleted(true);
            _ActionDiscount.Save(CheckVersion);
          } else {
            int discountIndex = _ProductInDiscounts.FindDiscount(_ActionDiscount);
            if (discountIndex > -1) _ProductInDiscounts.Remove(discountIndex);
            _ActionDiscount.RemoveFromCustomer();
            _ActionDiscount = null;
          }
        } else _ActionDiscount.Save();
      }

      // During a special inlevels import, a product whose level path was not assigned in this
      // import gets its LevelPath cleared.
      if ((_BusinessCore.SpecialProductImport != null) &&
        (_BusinessCore.SpecialProductImport.IsSpecialInlevelsImport) &&
        (!LevelPathAssigned)) LevelPath = String.Empty;

      if (_inCategoriesForLevelPath != null) {
        // Runs before the Inlevels collection is saved so that the added and removed level links
        // are part of that save.
        updateInlevelsByInCategoriesForLevelPath();
      }

      List<Level> currentInlevels = null;
      if (_Inlevels != null) {
        if (root != null) AddNewLevel(root);
        _Inlevels.SaveCollection(CheckVersion);
        // Both the previous and the current levels are reported, so the levels the product left
        // are refreshed as well as the ones it joined.
        if (_BusinessCore.TrackAffectedLevels && TotalSavetState != EnumSaveState.UNCHANGED) {
          currentInlevels = getInlevelList(_Inlevels);
          _BusinessCore.AddAffectedLevels(_prevInlevels);
          _BusinessCore.AddAffectedLevels(currentInlevels);
        }
      } else {
        // Inlevels was never loaded, so the current levels are read from the database; there is no
        // previous list, and only the current levels are reported.
        if (_BusinessCore.TrackAffectedLevels && TotalSavetState != EnumSaveState.UNCHANGED) {
          //synchronize with database ( Sign tables, updates, ... )
          InlevelsCollection dbInlevels = new InlevelsCollectionForProduct(_BusinessCore, "InLevelsForProduct", this);
          currentInlevels = getInlevelList(dbInlevels);
          _BusinessCore.AddAffectedLevels(currentInlevels);
        }
      }

      if (_ProductPropertyRefinements != null) {
        _ProductPropertyRefinements.SaveCollection(CheckVersion);
      }

      if (_SelectableProps != null) {
        _SelectableProps.SaveCollection(CheckVersion);
      }

      if (_ProductParameters != null) {
        _ProductParameters.SaveCollection(CheckVersion);
      }

      if (_ComponentOfProducts != null) _ComponentOfProducts.SaveCollection(CheckVersion);

      if (_ComponentGroupForProducts != null) _ComponentGroupForProducts.SaveCollection(CheckVersion);

      if (_BandedProducts != null) _BandedProducts.SaveCollection(CheckVersion);

      if (_BandedToProducts != null) _BandedToProducts.SaveCollection(CheckVersion);

      if (_RecommendedProducts != null) _RecommendedProducts.SaveCollection(CheckVersion);

      if (_RecommendedToProducts != null) _RecommendedToProducts.SaveCollection(CheckVersion);

      if (_SpeciallyRecommendedProducts != null) _SpeciallyRecommendedProducts.SaveCollection(CheckVersion);

      if (_SpeciallyRecommendedToProducts != null) _SpeciallyRecommendedToProducts.SaveCollection(CheckVersion);

      if (_ProductInDiscounts != null) _ProductInDiscounts.SaveCollection(CheckVersion);

      if (_GroupedProducts != null) _GroupedProducts.SaveCollection(CheckVersion);

      if (_GroupedWithProducts != null) _GroupedWithProducts.SaveCollection(CheckVersion);

      if (_AlternateProducts != null) _AlternateProducts.SaveCollection(CheckVersion);

      if (_AlternateToProducts != null) _AlternateToProducts.SaveCollection(CheckVersion);

      if (_Prices != null) {
        if ((_BusinessCore.SpecialProductImport != null) && (_BusinessCore.SpecialProductImport.PreserveEndPrices)) {
          // Runs before RemoveEmptyPrices and the save, so end-customer prices that were
          // force-deleted are restored first.
          importPreserveEndPrices(_Prices);
        }
        _Prices.RemoveEmptyPrices();
        _Prices.SaveCollection(CheckVersion);
      }

      if (_AllPrices != null) {
        if ((_BusinessCore.SpecialProductImport != null) && (_BusinessCore.SpecialProductImport.PreserveEndPrices)) {
          importPreserveEndPrices(_AllPrices);
        }
        _AllPrices.SaveCollection(CheckVersion);
      }

      if (_importedAmountPrices != null) {
        _importedAmountPrices.UpdateCollection(this);
      }

      if (_AmountEndPrices != null) {
        _AmountEndPrices.SaveCollection(CheckVersion);
      }

      if (_AllAmountPrices != null) {
        _AllAmountPrices.SaveCollection(CheckVersion);
      }

      if (_CoupledProducts != null) _CoupledProducts.SaveCollection(CheckVersion);

      if (_ExternalCategories != null) _ExternalCategories.SaveCollection(CheckVersion);

      // Runs after all price and related collections are saved, so the recalculation sees the
      // stored state.
      if (_needRecalculateReservations) {
        RecalculateReservedAmount();
      }

      if (_BusinessCore.UpdatePrecalculatedProductCounts) {
        // Falls back to loading Inlevels when affected-level tracking did not already build the
        // current list.
        if (currentInlevels == null) {
          currentInlevels = getInlevelList(this.Inlevels);
        }

        // Inherited rows are rebuilt before the sign tables and counts are updated, and all of
        // these use the same current level list.
        UpdateInheritedInlevels(TotalSavetState, currentInlevels);
        UpdateSignTablesForProduct();
        _BusinessCore.GenerateOrderingQByPriceForProduct(this);

        UpdatePrecalculatedProductCounts(TotalSavetState, isPropsInLevelsChange, prevPropertiesListInCategories, prevPropertyTextValueListInCategories, currentInlevels);
      }

      // In client mode a new catalogue number marks the product's files as changed, so the next
      // exchange sends them again.
      if ((CatalogueNumberChanged) && (!_BusinessCore.ServerMode)) {
        MarkFilesAsChanged();
      }

      // Cleared last because UpdatePrecalculatedProductCounts reads these flags; clearing them
      // earlier would skip count updates on this save.
      _IsForbiddenChanged = false;
      _IsHiddenChanged = false;
      _IsManufacturerChanged = false;
    }

    /// <summary>
    /// The picture and thumbnail files of the product count as changed now, so the next exchange
    /// transfers them again (their names follow the catalogue number).
    /// </summary>
    private void MarkFilesAsChanged() {
      // Ids that are empty or do not parse as a GUID are skipped. Each valid id gets one UPDATE of
      // the file's change date.
      foreach (string id in new string[] { IDPicture, IDThumbnail }) {
        Guid guid;
        if (string.IsNullOrEmpty(id) || !Guid.TryParse(id, out guid)) continue;
        _BusinessCore.DBEngineMod.ExecuteNonQuery("Product.MarkFilesAsChanged", CommandType.Text,
          "UPDATE DSG_SQLFS_File SET datChangedOn = GETDATE() WHERE guidID = @guidID", new SqlParameter("@guidID", guid));
      }
    }

    /// <summary>
    /// Change date of a stored file; DateTime.MinValue when the file is missing or has none.
    /// </summary>
    private DateTime ReadFileDateChange(Guid id) {
      object o = _BusinessCore.DBEngineMod.ExecuteScalar("Product.ReadFileDateChange", CommandType.Text,
        "SELECT datChangedOn FROM DSG_SQLFS_File WHERE guidID = @guidID", new SqlParameter("@guidID", id));
      return (o == null || o == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime(o);
    }

    /// <summary>
    /// Deletes the files of replaced pictures and thumbnails through the picture remover registered
    /// for Product. If no remover is registered, nothing is removed and the Prev* values stay set.
    /// </summary>
    private void removeUnusedPictures() {
      FileRemoving.IProductPictureRemover pictureRemover = _BusinessCore.GetFileRemover(typeof(Product)) as FileRemoving.IProductPictureRemover;
      if (pictureRemover != null) {
        // all the attributes contain only chanegd filenames(changed path remain the same), so no sure of initial filename. We have to remove it due to the 
        // filename in strings has been changed
        if (!String.IsNullOrEmpty(PrevPicture) && (String.Compare(PrevPicture, Picture, true) != 0)) {
          pictureRemover.RemovePicture(this, PrevPicture, BusinessCore.EnumProductPicture.PICTURE);
          PrevPicture = String.Empty;
        }
        if (!String.IsNullOrEmpty(PrevThumbnail) && (String.Compare(PrevThumbnail, Thumbnail, true) != 0)) {
          pictureRemover.RemovePicture(this, PrevThumbnail, BusinessCore.EnumProductPicture.THUMBNAIL);
          PrevThumbnail = String.Empty;
        }
        if (!String.IsNullOrEmpty(PrevIDPicture) && (String.Compare(PrevIDPicture, IDPicture, true) != 0)) {
          pictureRemover.RemovePicture(this, PrevIDPicture, BusinessCore.EnumProductPicture.PICTUREID);
          PrevIDPicture = String.Empty;
        }
        if (!String.IsNullOrEmpty(PrevIDThumbnail) && (String.Compare(PrevIDThumbnail, IDThumbnail, true) != 0)) {
          pictureRemover.RemovePicture(this, PrevIDThumbnail, BusinessCore.EnumProductPicture.THUMBNAILID);
          // Set to null here instead of the empty string; IsNullOrEmpty treats both the same way.
          PrevIDThumbnail = null;
        }
      }
    }

    private void UpdateSignTablesForProduct() {
      string storedProcedure;
      SqlParameter[] parameters = { new SqlParameter("@intIDProduct", IDProduct) };
      storedProcedure = "sp_UpdateSignTablesForProduct";

      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, storedProcedure, parameters);
    }

    /// <summary>
    /// Drops every inherited level row of the product (bitInherited=1), then adds one inherited row
    /// for each ancestor of the current levels. Ancestors that are already direct levels are
    /// excluded by getUniqueParentsList, and existing rows by IF NOT EXISTS. New products skip the
    /// delete and deleted products skip the rebuild.
    /// </summary>
    private void UpdateInheritedInlevels(EnumSaveState saveState, List<Level> currentInlevels) {
      bool isInserted = (saveState == EnumSaveState.INSERTED);
      bool isDeleted = (saveState == EnumSaveState.DELETED) || (saveState == EnumSaveState.FORCEDELETED);

      string storedProcedure;

      //delete inherited inlevels
      if (!isInserted) {
        storedProcedure = "Delete from dbo.inlevels where intIDProduct=@intIDProduct and bitInherited=1";
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, storedProcedure, new SqlParameter("@intIDProduct", IDProduct));
      }
      if (!isDeleted) {
        List<Level> allParents = getUniqueParentsList(currentInlevels);
        storedProcedure = String.Empty;
        foreach (Level item in allParents) {
          // All inserts go into one batch. Example: a product in level 5, whose parents are 1 and
          // 2, produces two statements, one for level 1 and one for level 2. Level IDs are ints
          // and are written into the text directly; the product ID is a parameter.
          storedProcedure += "IF NOT EXISTS(Select * from dbo.Inlevels where intIDProduct=@intIDProduct and intIDLevel=" + item.IDLevel.ToString() + ") INSERT INTO dbo.inlevels (intIDProduct, intIDLevel, bitInherited) VALUES (@intIDProduct, " + item.IDLevel.ToString() + ", 1)  \n";
        }
        // When there are no ancestors the batch is empty and is not sent.
        if (!String.IsNullOrEmpty(storedProcedure)) _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, storedProcedure, new SqlParameter("@intIDProduct", IDProduct));

        // _ForbiddenInh and _HiddenInh
        storedProcedure = "sp_UpdateInlevelsAttrs_ForProduct";
        // Runs after the inherited rows exist, so the forbidden/hidden inherited attributes cover
        // the new rows too.
        _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, storedProcedure, new SqlParameter("@intIDProduct", IDProduct));
      }
    }

    /// <summary>
    /// Applies count deltas in the usual order: subtract the product's old contribution, then add
    /// its new one. Inserted products only add and deleted products only subtract.
    /// </summary>
    private void UpdatePrecalculatedProductCounts(EnumSaveState saveState, bool isPropsInLevelsChange, Dictionary<TwoInt, bool> prevPropertiesListInCategories, Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories, List<Level> currentInlevels) {
      bool isInserted = (saveState == EnumSaveState.INSERTED);
      bool isDeleted = (saveState == EnumSaveState.DELETED) || (saveState == EnumSaveState.FORCEDELETED);
      // Property usage is diffed only when something that affects it changed, or when the product
      // appeared or disappeared.
      if (isPropsInLevelsChange || isInserted || isDeleted) {
        updatePropertiesAndValuesUsedInLevels(saveState, prevPropertiesListInCategories, prevPropertyTextValueListInCategories);
      }

      if (currentInlevels == null) {
        if (!isDeleted) currentInlevels = getInlevelList(this.Inlevels);
      }
      // A deleted product contributes to no level, so its current list is empty whatever was
      // loaded.
      if (isDeleted) currentInlevels = new List<Level>();
      bool levelsChanged = false;
      // A level move can be detected only for an update with a known previous list; otherwise
      // levelsChanged stays false.
      if ((this._prevInlevels != null) && (!isInserted) && (!isDeleted)) {
        levelsChanged = !IsEqualLevelList(currentInlevels, this._prevInlevels);
      }

      // Example: a hidden product becomes visible and stays in the same levels. The -1 pass has
      // visible delta 0 because PrevHidden is set, and the +1 pass has visible delta +1. The
      // all-count and enabled count net to zero and the visible count nets to +1.
      if (levelsChanged || _IsForbiddenChanged || _IsHiddenChanged || isInserted || isDeleted) {
        if (!isInserted) {
          // When the previous levels are unknown, the current levels stand in for them, so only
          // the forbidden/hidden part of the change takes effect.
          if (this._prevInlevels != null) updateProductCountInLevels(this._prevInlevels, -1);
          else updateProductCountInLevels(currentInlevels, -1);
        }
        if (!isDeleted) updateProductCountInLevels(currentInlevels, 1);
      }

      // A changed manufacturer is subtracted from the old levels under the old manufacturer ID and
      // added to the current levels under the new one. An ID of 0 or less is never counted.
      if (_IsManufacturerChanged) {
        if (!isInserted) {
          if (this._prevIDManufacturer > 0) {
            if (this._prevInlevels != null) updateManufacturerUsedInLevels(this._prevIDManufacturer, this._prevInlevels, -1);
            else updateManufacturerUsedInLevels(this._prevIDManufacturer, currentInlevels, -1);
          }
        }
        if (!isDeleted && (this.IDManufacturer > 0)) updateManufacturerUsedInLevels(this.IDManufacturer, currentInlevels, 1);
      } else {
        // The manufacturer is the same, but its per-level counts still move whenever the levels or
        // the visibility flags changed, just like the product counts.
        if (levelsChanged || _IsForbiddenChanged || _IsHiddenChanged || isInserted || isDeleted) {
          if (this.IDManufacturer > 0) {
            if (!isInserted) {
              if (this._prevInlevels != null) updateManufacturerUsedInLevels(this.IDManufacturer, this._prevInlevels, -1);
              else updateManufacturerUsedInLevels(this.IDManufacturer, currentInlevels, -1);
            }
            if (!isDeleted) updateManufacturerUsedInLevels(this.IDManufacturer, currentInlevels, 1);
          }
        }
      }
    }

    /// <summary>
    /// The lists are equal when they have the same length and every IDLevel of the first is found
    /// in the second; order does not matter.
    /// </summary>
    private bool IsEqualLevelList(List<Level> list1, List<Level> list2) {
      if (list1.Count != list2.Count) return false;
      foreach (Level level in list1) {
        Level levelInList2 = list2.Find(l => l.IDLevel == level.IDLevel);
        if (levelInList2 == null) return false;
      }
      return true;
    }

    /// <summary>
    /// Turns the before and after property usage into deltas and sends them to the database.
    /// </summary>
    private void updatePropertiesAndValuesUsedInLevels(EnumSaveState saveState, Dictionary<TwoInt, bool> prevPropertiesListInCategories, Dictionary<ThreeInt, ThreeInt> prevPropertyTextValueListInCategories) {
      bool isInserted = (saveState == EnumSaveState.INSERTED);
      bool isDeleted = (saveState == EnumSaveState.DELETED) || (saveState == EnumSaveState.FORCEDELETED);

      Dictionary<TwoInt, bool> currentPropertiesListInCategories;
      Dictionary<ThreeInt, ThreeInt> currentPropertyTextValueListInCategories;
      Dictionary<TwoInt, int> propertyDifList;
      Dictionary<ThreeInt, ThreeInt> propertyTextValueDifList;
      if (!isDeleted) {
        currentPropertiesListInCategories = getUsedPropertiesListInCategories();
        currentPropertyTextValueListInCategories = getUsedPropertyTextValueListInCategories();
        if (!isInserted) {
          propertyDifList = getDifPropertiesListInCategories(prevPropertiesListInCategories, currentPropertiesListInCategories);
          propertyTextValueDifList = getDifPropertyTextValueListInCategories(prevPropertyTextValueListInCategories, currentPropertyTextValueListInCategories);
        } else {
          // For an insert the previous lists may be null, because the snapshot is taken only when
          // the precalculated-count option is on. They are replaced with empty dictionaries so the
          // diff does not fail.
          if (prevPropertiesListInCategories == null) prevPropertiesListInCategories = new Dictionary<TwoInt, bool>();
          if (prevPropertyTextValueListInCategories == null) prevPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();
        
          propertyDifList = getDifPropertiesListInCategories(prevPropertiesListInCategories, currentPropertiesListInCategories);
          // With nothing before, every current text-value entry is an addition, so the current
          // counts are used directly as the delta.
          propertyTextValueDifList = currentPropertyTextValueListInCategories;
        }
      } else {
        // After a delete the product uses nothing, so the diff turns every previous entry into a
        // removal.
        currentPropertiesListInCategories = new Dictionary<TwoInt, bool>();
        currentPropertyTextValueListInCategories = new Dictionary<ThreeInt, ThreeInt>();
        propertyDifList = getDifPropertiesListInCategories(prevPropertiesListInCategories, currentPropertiesListInCategories);
        propertyTextValueDifList = getDifPropertyTextValueListInCategories(prevPropertyTextValueListInCategories, currentPropertyTextValueListInCategories);
      }

      if (propertyDifList.Count > 0) {
        updatePropertiesUsedInLevels(propertyDifList);
      }
      if (propertyTextValueDifList.Count > 0) updatePropertyTextValuesUsedInLevels(propertyTextValueDifList);
    }

    /// <summary>
    /// Returns the ancestors of the given levels, each one once, leaving out any that are
    /// themselves in the list. The first pass seeds the seen-set with the levels themselves.
    /// Example: levels 5 (parents 1 and 2) and 2 (parent 1) give [1].
    /// </summary>
    private List<Level> getUniqueParentsList(List<Level> list) {
      Dictionary<int, bool> uniqueList = new Dictionary<int, bool>();
      List<Level> uniqueParentsList = new List<Level>();
      foreach (Level level in list) {
        Level l = level;
        if (!uniqueList.ContainsKey(l.IDLevel)) uniqueList.Add(l.IDLevel, true);
      }

      foreach (Level level in list) {
        Level l = level;
        for (int j = 0; j < l.ParentLevels.Count; j++) {
          Level parent = l.ParentLevels[j];
          int idLevel = parent.IDLevel;
          if (!uniqueList.ContainsKey(idLevel)) {
            uniqueParentsList.Add(parent);
            uniqueList.Add(idLevel, true);
          }
        }
      }
      return uniqueParentsList;
    }

    /// <summary>
    /// The three visibility deltas are computed once for the whole call. Direct levels are updated
    /// with isParent false, and each distinct ancestor once with isParent true.
    /// </summary>
    private void updateProductCountInLevels(List<Level> list, int change) {
      int enabledChange = getEnabledProductsCountChange(change);
      int visibleChange = getVisibleProductsCountChange(change);
      int alwaysVisibleChange = getAlwaysVisibleProductsCountChange(change);
      foreach (Level level in list) {
        Level l = level;
        updateProductCountInLevel(l.IDLevel, false, change, enabledChange, visibleChange, alwaysVisibleChange);
      }

      List<Level> uniqueParentsList = getUniqueParentsList(list);
      foreach (Level level in uniqueParentsList) {
        Level l = level;
        updateProductCountInLevel(l.IDLevel, true, change, enabledChange, visibleChange, alwaysVisibleChange);
      }
    }

    /// <summary>
    /// Uses the same walk as updateProductCountInLevels, but sends only the enabled, visible and
    /// always-visible deltas, with no parent flag.
    /// </summary>
    private void updateManufacturerUsedInLevels(int idManufacturer, List<Level> list, int change) {
      int enabledChange = getEnabledProductsCountChange(change);
      int visibleChange = getVisibleProductsCountChange(change);
      int alwaysVisibleChange = getAlwaysVisibleProductsCountChange(change);
      foreach (Level level in list) {
        Level l = level;
        updateManufacturerUsedInLevel(idManufacturer, l.IDLevel, enabledChange, visibleChange, alwaysVisibleChange);
      }

      List<Level> uniqueParentsList = getUniqueParentsList(list);
      foreach (Level level in uniqueParentsList) {
        Level l = level;
        updateManufacturerUsedInLevel(idManufacturer, l.IDLevel, enabledChange, visibleChange, alwaysVisibleChange);
      }
    }

    /// <summary>
    /// A removal (negative change) is judged by the previous forbidden flag, an addition by the
    /// current one. Example: a product that was allowed and is now forbidden yields -1 on the
    /// remove pass and 0 on the add pass.
    /// </summary>
    private int getEnabledProductsCountChange(int change) {
      if (change < 0) {
        if (!this.PrevForbidden) return change;
      } else {
        if (!this.Forbidden) return change;
      }
      return 0;
    }

    /// <summary>
    /// Counts only when the product is neither forbidden nor hidden, using the previous flags for a
    /// removal and the current flags for an addition.
    /// </summary>
    private int getVisibleProductsCountChange(int change) {
      if (change < 0) {
        if ((!this.PrevForbidden) && (!this.PrevHidden)) return change;
      } else {
        if ((!this.Forbidden) && (!this.Hidden)) return change;
      }
      return 0;
    }

    /// <summary>
    /// AGHidden has no previous counterpart here, so the current value is used on both the remove
    /// and the add pass.
    /// </summary>
    private int getAlwaysVisibleProductsCountChange(int change) {
      if (change < 0) {
        if ((!this.PrevForbidden) && (!this.PrevHidden) && (!this.AGHidden)) return change;
      } else {
        if ((!this.Forbidden) && (!this.Hidden) && (!this.AGHidden)) return change;
      }
      return 0;
    }

    private void updateProductCountInLevel(int idLevel, bool isParent, int AllChange, int EnabledChange, int VisibleChange, int AlwaysVisibleChange) {
      string storedProcedure;
      SqlParameter[] parameters = { new SqlParameter("@intIDLevel", idLevel), 
                                    new SqlParameter("@bitIsParent", isParent), 
                                    new SqlParameter("@intAllChange", AllChange), 
                                    new SqlParameter("@intEnabledChange", EnabledChange), 
                                    new SqlParameter("@intVisibleChange", VisibleChange),
                                    new SqlParameter("@intAlwaysVisibleChange", AlwaysVisibleChange)};
      storedProcedure = "sp_UpdateProductCountInLevel_Modify";

      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, storedProcedure, parameters);
    }

    private void updateManufacturerUsedInLevel(int idManufacturer, int idLevel, int EnabledChange, int VisibleChange, int AlwaysVisibleChange) {
      string storedProcedure;
      SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@intIDLevel", idLevel), new SqlParameter("@intIDManufacturer", idManufacturer), new SqlParameter("@difValue1", EnabledChange), new SqlParameter("@difValue2", VisibleChange), new SqlParameter("@difValue3", AlwaysVisibleChange) };
      storedProcedure = "sp_UpdateManufacturerUsedInLevel_Modify";

      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, storedProcedure, parameters);
    }

    /// <summary>
    /// Pairs found only in the previous list get -1 and pairs found only in the new list get +1;
    /// pairs found in both are left out. Example: prev {(3,7)} and new {(3,8)} give {(3,7):-1,
    /// (3,8):+1}.
    /// </summary>
    private Dictionary<TwoInt, int> getDifPropertiesListInCategories(Dictionary<TwoInt, bool> prevList, Dictionary<TwoInt, bool> newList) {
      Dictionary<TwoInt, int> difList = new Dictionary<TwoInt, int>();
      foreach (TwoInt item in prevList.Keys) {
        TwoInt property = item;
        if (!newList.ContainsKey(property)) {
          difList.Add(property, -1);
        }
      }
      foreach (TwoInt item in newList.Keys) {
        TwoInt property = item;
        if (!prevList.ContainsKey(property)) difList.Add(property, +1);
      }
      return difList;
    }

    /// <summary>
    /// Keys found only in the previous list get their previous counts passed through Invert, and
    /// keys found only in the new list get their new counts. Keys found in both get the new counts
    /// minus the previous ones, and are left out when IsZero reports the difference as zero.
    /// </summary>
    private Dictionary<ThreeInt, ThreeInt> getDifPropertyTextValueListInCategories(Dictionary<ThreeInt, ThreeInt> prevList, Dictionary<ThreeInt, ThreeInt> newList) {
      Dictionary<ThreeInt, ThreeInt> difList = new Dictionary<ThreeInt, ThreeInt>();
      foreach (ThreeInt item in prevList.Keys) {
        ThreeInt property = item;
        if (!newList.ContainsKey(property)) {
          ThreeInt change = prevList[property];
          difList.Add(property, change.Invert());
        }
      }
      foreach (ThreeInt item in newList.Keys) {
        ThreeInt property = item;
        if (!prevList.ContainsKey(property)) {
          ThreeInt change = newList[property];
          difList.Add(property, change);
        } else {
          ThreeInt prevValue = prevList[property];
          ThreeInt newValue = newList[property];
          ThreeInt difference = newValue.Subtract(prevValue);
          if (!difference.IsZero()) difList.Add(property, difference);
        }
      }
      return difList;
    }

    /// <summary>
    /// Each row gives a (level, property) pair. Dictionary.Add throws if the procedure returns the
    /// same pair twice.
    /// </summary>
    private Dictionary<TwoInt, bool> getUsedPropertiesListInCategories() {
      Dictionary<TwoInt, bool> result = new Dictionary<TwoInt, bool>();
      string storedProcedure;
      SqlParameter[] parameters = { new SqlParameter("@intIDProduct", IDProduct) };
      storedProcedure = "sp_GetPropertiesUsedInLevels_ForProduct";

      using (SqlDataReader r = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, storedProcedure, parameters)) {
        while (r.Read()) {
          int IDLevel = r.GetInt32(0);
          int IDProperty = r.GetInt32(1);
          TwoInt property = new TwoInt(IDLevel, IDProperty);
          result.Add(property, true);
        }
      }
      return result;
    }

    /// <summary>
    /// Columns 0 to 2 form the key and columns 3 to 5 hold the enabled, visible and always-visible
    /// counts. All six columns are read as non-null ints.
    /// </summary>
    private Dictionary<ThreeInt, ThreeInt> getUsedPropertyTextValueListInCategories() {
      Dictionary<ThreeInt, ThreeInt> result = new Dictionary<ThreeInt, ThreeInt>();
      string storedProcedure;
      SqlParameter[] parameters = { new SqlParameter("@intIDProduct", IDProduct) };
      storedProcedure = "sp_GetPropertyTextValuesUsedInLevels_ForProduct";

      using (SqlDataReader r = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, storedProcedure, parameters)) {
        while (r.Read()) {
          int IDLevel = r.GetInt32(0);
          int IDProperty = r.GetInt32(1);
          int PIXYHidden = r.GetInt32(2);
          ThreeInt property = new ThreeInt(IDLevel, IDProperty, PIXYHidden);

          int EnabledCount = r.GetInt32(3);
          int VisibleCount = r.GetInt32(4);
          int AlwaysVisibleCount = r.GetInt32(5);
          ThreeInt value = new ThreeInt(EnabledCount, VisibleCount, AlwaysVisibleCount);

          result.Add(property, value);
        }
      }
      return result;
    }

    private void updatePropertiesUsedInLevels(Dictionary<TwoInt, int> difList) {
      foreach (TwoInt TwoInt in difList.Keys) {
        int difValue = difList[TwoInt];
        // Item1 is the level ID and Item2 the property ID, in the order
        // getUsedPropertiesListInCategories built them.
        updatePropertyUsedInLevel(TwoInt.Item1, TwoInt.Item2, difValue);
      }
    }

    private void updatePropertyUsedInLevel(int IDLevel, int IDProperty, int difValue) {
      string storedProcedure;
      SqlParameter[] parameters = { new SqlParameter("@intIDLevel", IDLevel), 
                                    new SqlParameter("@intIDProperty", IDProperty), 
                                    new SqlParameter("@difValue", difValue) };
      storedProcedure = "sp_UpdatePropertyUsedInLevel_Modify";

      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, storedProcedure, parameters);
    }

    private void updatePropertyTextValuesUsedInLevels(Dictionary<ThreeInt, ThreeInt> difList) {
      foreach (ThreeInt prop in difList.Keys) {
        ThreeInt val = difList[prop];
        // The key supplies the level, property and text-value IDs, and the value supplies the
        // three count deltas in the order the reader stored them.
        updatePropertyTextValueUsedInLevel(prop.Item1, prop.Item2, prop.Item3, val.Item1, val.Item2, val.Item3);
      }
    }

    private void updatePropertyTextValueUsedInLevel(int IDLevel, int IDProperty, int IDPropertyTextValue, int v1, int v2, int v3) {
      string storedProcedure;
      SqlParameter[] parameters = { new SqlParameter("@intIDLevel", IDLevel), 
                                    new SqlParameter("@intIDProperty", IDProperty), 
                                    new SqlParameter("@intIDPropertyTextValue", IDPropertyTextValue), 
                                    new SqlParameter("@difValue1", v1), 
                                    new SqlParameter("@difValue2", v2), 
                                    new SqlParameter("@difValue3", v3) };
      storedProcedure = "sp_UpdatePropertyTextValueUsedInLevel_Modify";

      _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.StoredProcedure, storedProcedure, parameters);
    }

    /// <summary>
    /// Makes the product's inlevels match _inCategoriesForLevelPath while keeping the root link.
    /// Example: current {A, B, root} and target {B, C} insert C, keep B and root, and remove A.
    /// </summary>
    private void updateInlevelsByInCategoriesForLevelPath() {
      if (this._inCategoriesForLevelPath != null) {
        Level root = _BusinessCore.GetLevelRoot();
        int IDRoot = -1;
        if (root != null) IDRoot = root.IDLevel;
        BaseBusinessObjectList items = this.Inlevels.GetItems();
        for (int i = 0; i < this._inCategoriesForLevelPath.Count; i++) {
          Level l = this._inCategoriesForLevelPath[i];
          Inlevels item = AddNewLevel(l);
          // A newly added link was not in the existing list, so there is nothing to spare; an
          // existing link is taken out of items so it is not removed.
          if (item.SaveState == EnumSaveState.INSERTED) continue;
          items.Remove(item);
        }
        // The loop runs backwards so that RemoveAt does not shift entries that have not been
        // checked yet.
        for (int i = items.Count - 1; i >= 0; i--) {
          if (((Inlevels)items[i]).IDLevel == IDRoot) items.RemoveAt(i);
        }
        // Whatever is left in items matches no target category and is removed from the product.
        this.Inlevels.Remove(items);
      }
    }

    /// <summary>
    /// During a special import, force-deleted prices of the end-customer price list are brought
    /// back so they are saved again. Inserted and deleted products are left unchanged.
    /// </summary>
    private void importPreserveEndPrices(PriceCollection prices) {
      if (SaveState == EnumSaveState.INSERTED) return;

      if ((SaveState != EnumSaveState.DELETED) && (SaveState != EnumSaveState.FORCEDELETED)) {
        List<Price> restoredList = new List<Price>();
        // Used when the product has no end price list or that list has an empty UniqueID.
        string endPriceListUniqueId = "PRICELIST_ENDCUSTOMER";
        if ((this.EndPriceList != null) && (!String.IsNullOrEmpty(this.EndPriceList.UniqueID))) {
          endPriceListUniqueId = this.EndPriceList.UniqueID;
        }
        foreach (Price item in prices) {
          if ((item.SaveState == EnumSaveState.FORCEDELETED) && (item.PriceList != null) && item.PriceList.UniqueID == endPriceListUniqueId) {
            item.ResetDeleted();
          }
        }
      }
    }
  }
}
