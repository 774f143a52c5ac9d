/*
 * Builds one FQL query that returns profile picture records for every id found in the given fields
 * of an earlier query, limited to two square sizes scaled from a 60-pixel base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Data.Models;
using Facebook.Data.Api.FQL;

namespace Facebook.Data.Api.Requests
{
    internal static class NearestProfilePictureRequestHelper
    {
        public static string GetNearestProfilePicture(IList<string> fields, string queryName, double scaleFactor)
        {
            // With scaleFactor 1.5 the sizes are 90 and 180; Convert.ToInt32 rounds any fractional
            // product to the nearest integer.
            int poorResolution      = Convert.ToInt32(60 * scaleFactor);
            int goodResolution      = Convert.ToInt32(60 * 2 * scaleFactor);

            StringBuilder builder = new StringBuilder();
            bool firstField = true;
            foreach (string field in fields)
            {
                // Only the first condition lacks OR, so the joined text reads "id in (...) OR id
                // in (...) ".
                if (!firstField)
                {
                    builder.AppendFormat("OR id in (SELECT {0} from {1}) ", field, queryName);
                }
                else
                {
                    builder.AppendFormat("id in (SELECT {0} from {1}) ", field, queryName);
                }

                firstField = false;
            }

            return string.Format("SELECT {2} FROM profile_pic WHERE (" + builder.ToString() + ") and ((height = {0} and width = {0}) or (height = {1} and width = {1}))",
                poorResolution, goodResolution,
                ProfilePictureSource.FieldList());
        }
    }
}
