/*
 * Supplies the rows of a RecyclerView that lists attached files, with one FileResultViewHolder for
 * each FileResultViewModel.
 */
using System.Collections.Generic;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Courier.ViewModels.Survey.Basic.Question;

namespace Courier.Droid.Views.Survey.Basic.Question
{
    public class FileResultViewAdapter : RecyclerView.Adapter
    {
        public void SetFileResults(IReadOnlyList<FileResultViewModel> fileResults)
        {
            _fileResults = fileResults;
            // The whole list is replaced, so every visible row is rebound.
            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The cast holds because OnCreateViewHolder only creates FileResultViewHolder
            // instances.
            var fileResultViewHolder = (FileResultViewHolder) holder;
            fileResultViewHolder.ViewModel = _fileResults[position];
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new FileResultViewHolder(parent);
        }

        public override int ItemCount => _fileResults.Count;

        /// <summary>
        /// Starts as an empty array so that ItemCount is 0 before SetFileResults is first called.
        /// </summary>
        private IReadOnlyList<FileResultViewModel> _fileResults = new FileResultViewModel[] {};
    }
}
